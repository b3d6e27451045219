/*
 * Shows one buyable cat in the store and lets the player buy or select it. UpdateItem sets the
 * button to Buy or Select from the purchase state and money. Tap buys the cat, which also selects
 * it, or selects an owned one, then refreshes every store row.
 */
using UnityEngine;

public class UIStoreItemCat : MonoBehaviour, IStoreItem 
{
	public CatItem info;
	public UILabel title;
	public UILabel description;
	public UILabel price;
	public UISprite coins;
	public Transform holder;
	public UIButton button;
	public UILabel buttonTitle;
	public AudioClip buyClip;
	public GameObject halo;

	Transform icon;

	protected void Start()
	{
		useGUILayout=false;
	}

	public void UpdateItem(UIStore store)
	{
		title.text=info.title;
		description.text=info.description;
		price.text = info.price.ToString("###0");
		// The icon is cloned once and reused on later refreshes.
		if (!icon)
		{
			icon = ComponentUtils.Clone(info.icon);
			icon.parent = holder;
			icon.localPosition = Vector3.zero;
			icon.localScale = Vector3.one;
			icon.localRotation = Quaternion.identity;
		}
		if (info.Purchased)
		{
			buttonTitle.text = "Select"; 
			button.gameObject.SetActiveRecursively(true);
			price.gameObject.SetActiveRecursively(false);
		}
		else
		{
			buttonTitle.text = "Buy"; 
			price.gameObject.SetActiveRecursively(true);
			// Buy shows only when the cat is affordable.
			button.gameObject.SetActiveRecursively(canBuy());
		}
		coins.gameObject.SetActiveRecursively(price.gameObject.active);
		// The halo marks the currently selected cat.
		halo.SetActiveRecursively(App.instance.selectedCat==info);
	}

	bool canBuy()
	{
		// Equal money is enough: a price of 500 with 500 coins can buy.
		return !info.Purchased && !(info.price>App.Moneys);
	}

	protected void Tap()
	{
		if (info.Purchased)
		{
			print ("Select");
			Sfx.PlayClipAtPoint(info.clip,Vector3.zero);
			App.instance.selectedCat=info;
			ComponentUtils.GetParentComponent<UIStore>(this).UpdateItems();

			Google.analytics.logButtonEvent ("Store Select Cat "+info.title);
		}
		else if (canBuy())
		{
			info.Purchased=true;
			App.Moneys-=info.price;

			Sfx.PlayClipAtPoint(buyClip,Vector3.zero);
			
			PlayerPrefs.Save();
			App.instance.selectedCat=info;
			ComponentUtils.GetParentComponent<UIStore>(this).UpdateItems();


			Google.analytics.logEventAction("Store Buy "+info.title+" "+info.price);

		}
		
	}
}
