/*
 * Shows one upgradable item in the store: its icon, level stars, current value, and the price and
 * gain of the next level. UpdateItem redraws everything from the item's level. Buy raises the
 * level, charges the money, saves and asks the parent store to refresh every row.
 */
using UnityEngine;

public class UIStoreItem : MonoBehaviour, IStoreItem 
{
	public ItemInfo item;
	public UIButton buy;
	public UILabel timeLabelCurrent;
	public UILabel timeLabel;
	public UILabel title;
	public UILabel info;
	public UILabel price;

	public Transform holder;

	public UISprite coins;

	public UISprite[] stars;
	GameObject icon;
	public AudioClip buyClip;

	void Start()
	{
		useGUILayout=false;
	}

	void Update()
	{
		Vector3 euler=holder.localEulerAngles;
		euler.y+=30f*Time.deltaTime;
		// Spins the icon 30 degrees a second, wrapping past 360.
		if (euler.y>360)
			euler.y-=360;
		holder.localEulerAngles=euler;
	}

	public void UpdateItem(UIStore store)
	{
		title.text=item.itemName;
		info.text=item.info;
		// The old icon is destroyed and a fresh copy is made on each refresh.
		Destroy(icon);
		icon = (GameObject)Instantiate(item.icon);
		icon.transform.parent = holder;
		icon.transform.localPosition = Vector3.zero;
		icon.transform.localScale = Vector3.one;
		icon.layer = Consts.GuiLayer;
		icon.transform.localRotation = Quaternion.identity;

		updateLevels ();

		timeLabelCurrent.text=string.Format("{0}{1}",item.GetTimeForCurrentLevel(),item.unit);
		// The top level is stars.Length-1; with 5 stars, levels 0 to 3 show the next gain and
		// price, and level 4 hides them.
		if (item.Level<=stars.Length-2)
		{
			timeLabel.gameObject.SetActiveRecursively(true);
			timeLabel.text=string.Format("+{0}{1}",item.GetTimeForLevel(item.Level+1)-item.GetTimeForCurrentLevel(),item.unit);
			buy.gameObject.SetActiveRecursively(canBuy());
			price.gameObject.SetActiveRecursively(true);
		}
		else
		{
			timeLabel.text=string.Empty;
			timeLabel.gameObject.SetActiveRecursively(false);
			buy.gameObject.SetActiveRecursively(false);
			price.gameObject.SetActiveRecursively(false);
		}
		coins.gameObject.SetActiveRecursively(price.gameObject.active);
	}

	void updateLevels()
	{
		int level=item.Level;
		price.text=string.Format("{0}",item.GetPriceForLevel(item.Level+1));
		
		for (int i=0;i<stars.Length;i++)
		{
			// Level 0 lights the first star, so level n lights n+1 stars.
			if (i<=level)
			{
				stars[i].spriteName=Consts.StarOn;
			}
			else
			{
				stars[i].spriteName=Consts.StarOff;
			}
		}
	}

	bool canBuy()
	{
		var price=item.GetPriceForLevel(item.Level+1);
		return item.Level<stars.Length-1 && App.Moneys>=price;
	}

	public void Buy()
	{
		if (canBuy())
		{
			int priorLevel = item.Level;
			// The price is read before the level rises, since it depends on the level.
			var itemPrice = item.GetPriceForLevel(priorLevel+1);
			item.Level++;
			App.Moneys-=itemPrice;

			Sfx.PlayClipAtPoint(buyClip,Vector3.zero);

			PlayerPrefs.Save();
			ComponentUtils.GetParentComponent<UIStore>(this).UpdateItems();

			Google.analytics.logEventAction("Store Buy "+item.itemName+" "+itemPrice);
		}
	}

}
