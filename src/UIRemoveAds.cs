/*
 * Store entry that toggles ads for coins. Buying costs 10000 and sets HideAds; enabling ads again
 * clears it and refunds the K share of that price. UpdateItem picks the buy or enable layout from
 * HideAds, and Buy refreshes the parent UIStore afterwards.
 */
using UnityEngine;

public class UIRemoveAds : MonoBehaviour, IStoreItem{
	/// <summary>
	/// Refund share: 0.65 × 10000 gives 6500 coins back.
	/// </summary>
	private const float K = 0.65f;
	public UIButton		buy;
	public UILabel		buttonTitle;
	public UILabel		buyText;
	public UILabel		sellText;
	public UILabel		price;
	public AudioClip	buyClip;
	
	// Use this for initialization
	protected void Start () {
		useGUILayout = false;		
	}
	
	public void UpdateItem( UIStore store) {
		if(!App.instance.HideAds) {
			buyText.gameObject.active	= true;
			sellText.gameObject.active	= false;
			price.text					= 10000.ToString("###0");
			// The buy button shows only with at least 10000 coins.
			buy.gameObject.SetActiveRecursively(canBuy());
			buttonTitle.text			= "Buy";
		}
		else {
			buyText.gameObject.active	= false;
			sellText.gameObject.active	= true;
			price.text					= "+" + (K * 10000.0f).ToString("###0");
			buy.gameObject.SetActiveRecursively(true);
			buttonTitle.text			= "Enable";
		}
	}
	
	private bool canBuy() {
		return 	!App.instance.HideAds && !(App.Moneys < 10000);
	}
	
	protected void Buy() {
		if(!App.instance.HideAds) {
			if(canBuy()) {
				App.instance.HideAds	= true;
				// E.g. 12000 coins leave 2000, and enabling ads later brings that to 8500.
				App.Moneys -= 10000;
				Sfx.PlayClipAtPoint(buyClip, Vector3.zero);

				PlayerPrefs.Save();
				ComponentUtils.GetParentComponent<UIStore>(this).UpdateItems();
				Google.analytics.logButtonEvent("Store Buy Remove Ads");
			}
		}
		else {
			App.instance.HideAds		= false;
			App.Moneys += Mathf.RoundToInt(K * 10000.0f);
			Sfx.PlayClipAtPoint(buyClip, Vector3.zero);
			
			PlayerPrefs.Save();
			ComponentUtils.GetParentComponent<UIStore>(this).UpdateItems();
			Google.analytics.logButtonEvent("Store Enable Ads");
		}
	}
}
