/*
 * Builds the store screen from the app's item and cat lists plus one remove-ads row, then keeps
 * every row and the money label current. Start clones a template per entry into the grid.
 * UpdateItems refreshes them all when moneysChanged arrives, the panel is activated, or a row asks
 * after a purchase.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIStore : MonoBehaviour 
{
	public UILabel moneysText;

	public UIGrid grid;

	public UIStoreItem storeItemSource;
	public UIStoreItemCat catItemSource;
	public UIRemoveAds removeAdsSource;

	public GameObject back;

	public UIInappStore inappStore;

	
	List<IStoreItem> items=new List<IStoreItem>();

	protected void Start()
	{
		useGUILayout=false;

		int index=0;
		foreach (ItemInfo storeItem in App.instance.storeItems) 
		{
			var item=ComponentUtils.Clone(storeItemSource);
			item.item = storeItem;
			// Names run on across all three groups with three-digit padding, e.g. the eighth row
			// is Item007.
			item.gameObject.name=string.Format("Item{0:000}",index++);
			item.transform.parent = grid.transform;
			// Local transform is reset after parenting so each clone starts aligned under the
			// grid.
			item.transform.localPosition = Vector3.zero;
			item.transform.localRotation = Quaternion.identity;
			item.transform.localScale=Vector3.one;
			items.Add(item);
		}
		foreach(var cat in App.instance.cats)
		{
			var item=ComponentUtils.Clone(catItemSource);
			item.info = cat;
			item.gameObject.name=string.Format("Item{0:000}",index++);
			item.transform.parent = grid.transform;
			item.transform.localPosition = Vector3.zero;
			item.transform.localRotation = Quaternion.identity;
			item.transform.localScale=Vector3.one;
			items.Add(item);
		}

		var item2=ComponentUtils.Clone(removeAdsSource);
		item2.gameObject.name=string.Format("Item{0:000}",index++);
		item2.transform.parent = grid.transform;
		item2.transform.localPosition = Vector3.zero;
		item2.transform.localRotation = Quaternion.identity;
		item2.transform.localScale=Vector3.one;
		items.Add(item2);

		// Laid out once, after every row is added.
		grid.Reposition();

		UpdateItems();
	}

	protected void Activate()
	{
		UpdateItems ();
	}
	
	protected void OnEnable()
	{
		// Paired with OnDisable so a hidden store stops reacting to money changes.
		Messenger.AddListener("moneysChanged",UpdateItems);
	}
	protected void OnDisable()
	{
		Messenger.RemoveListener("moneysChanged",UpdateItems);
	}
	
	public void UpdateItems()
	{
		// Group separators with at least one digit, e.g. 12345 shows as 12,345 and 0 as 0.
		moneysText.text=string.Format("{0:#,##0}",App.Moneys);
		foreach(var item in items)
		{
			item.UpdateItem(this);
		}
	}

	public void Back()
	{
		Google.analytics.logButtonEvent ("Store Back");

		UI.instance.ShowPanel(back);
	}

	public void GetMoreCoins()
	{
		inappStore.back = gameObject;
		UI.instance.ShowPanel(inappStore);
	}

	protected void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
						Back ();
	}

}
