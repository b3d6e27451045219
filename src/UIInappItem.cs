/*
 * Shows one in-app store entry. Start clones the item's model into holder as a spinning preview
 * and sets the labels. Buy either opens the offer wall or starts a purchase.
 */
using UnityEngine;

public class UIInappItem : MonoBehaviour {
	
	public InappItem item;
	public Transform	holder;
	public UILabel		price;
	public UILabel		title;
	private Transform	icon;
	
	protected void Start () {
		useGUILayout = false;
		
		if(item) {
			InappItem info = ComponentUtils.Clone<InappItem>(item);
			info.transform.parent 	= holder;
			info.transform.localPosition = Vector3.zero;
			// The preview model is moved to the GUI layer, which the store's camera draws.
			info.gameObject.layer	= Consts.GuiLayer;
			info.transform.localRotation = Quaternion.identity;
			info.transform.localScale = Vector3.one;
			this.icon	= info.transform;
			
			// A price of 0 marks the free-coins entry; any other price is shown in the label, e.g.
			// a price of 2 reads Buy for 2$.
			if(item.price == 0)
				price.text = "Earn free coins";
			else
				price.text = string.Format("Buy for {0}$", item.price);
			title.text = item.itemName;
		}
	}
	
	public void UpdateItem (UIInappStore store) {
	
	}
	
	protected void Buy() {
		// Same price-0 rule as in Start: the free entry opens the offer wall instead of a
		// purchase.
		if(item.price == 0) {
			print ("offerwall");
			TapJoyHandler.startOfferWall();
			Google.analytics.logButtonEvent("Get Free Coins OfferWall");
		}
		else
			App.instance.Purchase(item);
	}
	
	void Update () {
		if(icon) {
			Vector3 euler = icon.localEulerAngles;
			// Turns the preview 30 degrees per second about its local Y axis and wraps the angle
			// past 360.
			euler.y += 30.0f * Time.deltaTime;
			if(euler.y > 360)
				euler.y -= 360;
			icon.localEulerAngles = euler;
		}
	}
}
