/*
 * Holds app-wide state as a singleton that survives scene loads. Money, launch count and other
 * settings live in PlayerPrefs and are saved on every write, and some writes broadcast change
 * events through Messenger. Purchases go to Android billing, and the result comes back as
 * messenger events that credit money and show notifications. The class also ramps Time.timeScale,
 * looks up cats and achievements, and starts or stops external services as focus changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class App : MonoBehaviour
{
	//app store data
	public const string appstoreID = "YOUR_APPSTORE_ID";
	
	//Android key data
	public const string androidPublicKey = "YOUR_ANDROID_PUBLIC_KEY";
	public const string androidPlayID = "com.quaravo.thecatch";
	
	private Dictionary<string, string> facebookParams;
	
	#region Singleton instance
	public static App instance = null;
	#endregion
	
	/// <summary>
	/// The first instance becomes the shared one. Any later copy, such as one from reloading the
	/// scene, destroys its whole object at once.
	/// </summary>
	protected void Awake(){
		if(instance){
			DestroyImmediate(gameObject);
		}else{
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
	}
	
	static public int Moneys {
		get { return PlayerPrefs.GetInt("moneys");}
		// Saving and then broadcasting moneysChanged lets listeners read the new value right away.
		set {
			PlayerPrefs.SetInt("moneys", value);
			PlayerPrefs.Save();
			Messenger.Invoke("moneysChanged");
		}
	}

	public void Start(){
		// Service setup is deferred one second. originalCat is marked purchased, so
		// GetAvailableCats always includes it.
		Invoke("initialize", 1);
		
		originalCat.Purchased = true;
		
		LaunchCount += 1;
	}

	static public int LaunchCount {
		get { return PlayerPrefs.GetInt("launchCount");}
		set {
			PlayerPrefs.SetInt("launchCount", value);
			PlayerPrefs.Save();
		}
	}
	
	static public int FacebookInviteCount {
		get { return PlayerPrefs.GetInt("FacebookInviteCount");}
		set {
			PlayerPrefs.SetInt("FacebookInviteCount", value);
			PlayerPrefs.Save();
		}
	}
	
	static public bool FacebookAutoConnect {
		get { return PlayerPrefs.GetInt("FacebookAutoConnect") != 0;}
		set {
			PlayerPrefs.SetInt("FacebookAutoConnect", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	
	protected void OnEnable()
	{
		// These listeners are added here and removed in OnDisable, so only an enabled App reacts
		// to purchase results.
		Messenger<string>.AddListener("purchaseSucceeded", purchaseSucceeded);
		Messenger<string>.AddListener("purchaseFailed", purchaseFailed);
		Messenger<string>.AddListener("purchaseCanceled", purchaseCanceled);
	}
	
	protected void OnDisable()
	{
		Messenger<string>.RemoveListener("purchaseSucceeded", purchaseSucceeded);
		Messenger<string>.RemoveListener("purchaseFailed", purchaseFailed);
		Messenger<string>.RemoveListener("purchaseCanceled", purchaseCanceled);
	}
	
	/// <summary>
	/// This only starts the purchase. Crediting happens later in purchaseSucceeded, matched on
	/// item.uid.
	/// </summary>
	public void Purchase(InappItem item){
		Google.analytics.logEventAction("IAP Purchase "+item.name);
		print("Start purchase "+item.name);
		IABAndroid.purchaseProduct(item.uid);	
	}

	/// <summary>
	/// Does nothing until an App instance exists.
	/// </summary>
	static public void SetTimeScale(float targetScale, float duration){
		if(instance){
			instance.setTimeScale(targetScale, duration);
		}
	}
	
	private void setTimeScale(float targetScale, float duration){
		// Stopping every coroutine cancels any ramp still running, so the newest call wins.
		StopAllCoroutines();
		StartCoroutine(updateTime(targetScale, duration));
	}
	
	/// <summary>
	/// Real time is used because the ramp changes timeScale. For example, going from 1 to 0 over
	/// 0.5 s gives t = 0.5 and a scale of 0.5 at 0.25 s. With a duration of 0 or less, the loop is
	/// skipped and the target is set at once.
	/// </summary>
	private IEnumerator updateTime(float targetScale, float duration){
		float startScale = Time.timeScale;
		float startTime = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup - startTime < duration){
			float t = (Time.realtimeSinceStartup - startTime) / duration;
			Time.timeScale = Mathf.Lerp(startScale, targetScale, t);
			yield return new WaitForEndOfFrame();
		}
		Time.timeScale = targetScale;
	}

	void purchaseSucceeded(string productID){
		print("purchase succeeded "+productID);
		Google.analytics.logEventAction("IAP Success "+productID);
		
		// Only the first item with a matching uid is credited with its count. An unknown product
		// ID gets no credit and no notification.
		foreach(InappItem item in inappItems){
			if(item.uid == productID){
				Moneys += item.count;
				
				Messenger<string>.Invoke("notification", "Thank you for your purchase!");
				break;
			}
		}
	}

	void purchaseFailed(string productID){
		print("purchase failed "+productID);
		Google.analytics.logEventAction("IAP Failed "+productID);
		
		foreach(InappItem item in inappItems){
			if(item.uid == productID){
				Messenger<string>.Invoke("notification", item.itemName +". Purchase failed.");
				break;
			}
		}
	}

	void purchaseCanceled(string productID){
		print("purchase canceled "+productID);
		Google.analytics.logEventAction("IAP Canceled "+productID);
		
		foreach(InappItem item in inappItems){
			if(item.uid == productID){
				Messenger<string>.Invoke("notification", item.itemName +". Purchase canceled.");
				break;
			}
		}
	}

	protected void OnApplicationPause(bool pause)
	{
	}
	
	protected void OnApplicationFocus(bool focus)
	{
		// Services are started on gaining focus and ended on losing it.
		if(focus){
			print("in focus start swarm");
			Swarm.startSwarm();
		}else{
			print("out of focus close swarm");
			Swarm.endSwarm();
		}
	}
	
	protected void OnApplicationQuit()
	{
		// Prefs are saved before billing stops on quit.
		PlayerPrefs.Save();
		applicationQuit(); 
	}
	
	
	private void initialize(){
		IABAndroid.init(androidPublicKey);
		
		TapJoyHandler.init();
		
		MoPub.loadFullPageBanner();
		
		Swarm.initSwarm();
	}

	
	private void applicationQuit()
	{
		IABAndroid.stopBillingService();
	}

	public ItemInfo[] storeItems;
	
	public InappItem[] inappItems;
	public Achivement[] achivements;
	public GameItem[] gameItems;

	public CatItem[] cats;
	public CatItem originalCat;

	public CatItem[] GetAvailableCats(){
		List<CatItem> available = new List<CatItem>(cats.Length);
		foreach(CatItem i in cats){
			if(i.Purchased){
				available.Add(i);
			}
		}
		return available.ToArray();
	}

	
	public Achivement GetAchievement(string url){
		foreach(Achivement a in achivements){
			// Matching ignores case, so a URL in any letter case finds its achievement.
			if(string.Compare(url, a.url, true) == 0)
				return a;
		}
		return null;
	}


	public CatItem GetCat(string uid){
		foreach(CatItem c in cats){
			if(c.uid == uid)
				return c;
		}
		return null;
	}
	
	private CatItem _selectedCat;
	public CatItem selectedCat{
		get {
			// The cat is resolved lazily from the stored uid. If that uid is missing or matches no
			// cat, originalCat is used.
			if(!_selectedCat)
				_selectedCat = GetCat( PlayerPrefs.GetString("selectedCat") );
			if(!_selectedCat)
				_selectedCat = originalCat;
			return _selectedCat;
		}
		set {
			// value must not be null, because its uid is stored.
			_selectedCat = value;
			PlayerPrefs.SetString("selectedCat", value.uid);
			PlayerPrefs.Save();
			
			Messenger<CatItem>.Invoke("SelectedCatChanged", value);
		}
	}

	static public int numberOfDeath;
	
	public bool HideAds {
		get { return Utils.GetBoolPrefs("hideAds");}
		set {
			Utils.SetBoolPrefs("hideAds", value);
			PlayerPrefs.Save();
			// AppHideAdsChanged lets ad code react after the flag is saved.
			Messenger.Invoke("AppHideAdsChanged");
		}
	}
}
