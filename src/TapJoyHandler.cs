using UnityEngine;

public class TapJoyHandler : MonoBehaviour
{
	public static int counter = 0;
	bool hideBanner;

	void Start ()
	{
		// Kept across scenes so native callbacks can still find this object.
		DontDestroyOnLoad(gameObject);

	}
	
	public static void init ()
	{ // call this from somewhere in the inital start
		// Attaches this thread to the Java VM before any plugin call.
		JavaVM.AttachCurrentThread();
		
		// Native callbacks are sent to the game object with this name, so the object holding this
		// component must be named TapJoyHandler.
		TapjoyPlugin.SetCallbackHandler("TapJoyHandler");

		// Add your Android Secret here
		TapjoyPlugin.RequestTapjoyConnect("YOUR_TAPJOY_APP_ID", "YOUR_TAPJOY_SECRET_KEY");
		TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier + "12DE");
		print("TapJoy Init with userID = " + SystemInfo.deviceUniqueIdentifier + "12DE");
		
		TapjoyPlugin.SetEarnedPointsNotifier();

		//Set User Defined Color
		TapjoyPlugin.SetUserDefinedColorWithIntValue(21913);

	}
	
	public static void startOfferWall()
	{ // call this to show the offer wall
		TapjoyPlugin.ShowOffers();
	}

	public static void getUserPoints()
	{// call this to get userpoints, calls function TapPointsLoaded
		print("in getUserPoints");
		TapjoyPlugin.GetTapPoints();
	}

	protected void OnApplicationFocus(bool focus)
	{
		if(focus)
		{
			// The first focus gain is the launch. Later gains, when the player returns to the app,
			// refresh the points.
			counter++;
			print("counter " + counter);
			if(counter!= 1)
			{
				TapjoyPlugin.GetTapPoints ();
			}
		}
	}
	
	protected void OnApplicationQuit()
	{
		TapjoyPlugin.SendShutDownEvent();

	}
	#region Callback functions from native code
	
	/* Get Tap Points Callbacks */
	public void TapPointsLoaded(string message) 
	{
		print("TapPointsLoaded: "+message);
		
		// the amount of points the player has
		int earnedPoints = TapjoyPlugin.QueryTapPoints();
		print("tapjoy amount is: " + earnedPoints);
		int oldPoints = PlayerPrefs.GetInt("TapJoyCoins", 0);
		print("old amount is: " + oldPoints);
		
		if(earnedPoints > oldPoints){
			print("delta amount is: " + (earnedPoints - oldPoints));
			App.Moneys += (earnedPoints - oldPoints);
			PlayerPrefs.SetInt("TapJoyCoins", earnedPoints);
			PlayerPrefs.Save();
			Google.analytics.logEventAction("TapJoy Free Coins", earnedPoints - oldPoints);

		}
		else
		{
			print("new amount is not bigger then old amount");
		}
	} 
	public void TapPointsLoadedError(string message)
	{
		print("TapPointsLoadedError: "+message);
	}
	
	/* Spend Tap Points Callbacks */
	public void TapPointsSpent(string message)
	{
		print("TapPointsSpent: "+message);
	}
	public void TapPointsSpendError(string message)
	{
		print("TapPointsSpendError: "+message);
	}	
	
	/* Award Tap Points Callbacks */
	public void TapPointsAwarded(string message)
	{
		print("TapPointsAwarded: "+message);
	}
	public void TapPointsAwardError(string message)
	{
		print("TapPointsAwardError: "+message);
	}		
	
	/* Offer Wall Callback */
	public void CurrencyEarned(string message)
	{
		print("CurrencyEarned: "+message);
		
		// the amount of points the player has
		int earnedPoints = TapjoyPlugin.QueryTapPoints();
		print("tapjoy amount is: " + earnedPoints);
		int oldPoints = PlayerPrefs.GetInt("TapJoyCoins", 0);
		print("old amount is: " + oldPoints);
		
		if(earnedPoints > oldPoints){
			print("delta amount is: " + (earnedPoints - oldPoints));
			App.Moneys += (earnedPoints - oldPoints);
			PlayerPrefs.SetInt("TapJoyCoins", earnedPoints);
			PlayerPrefs.Save();
			Google.analytics.logEventAction("TapJoy Free Coins", earnedPoints - oldPoints);
			
		}
		else
		{
			print("new amount is not bigger then old amount");
		}
	}
	
	/* Featured App Callback */
	public void FeaturedAppLoaded(string message)
	{
		print("FeaturedAppLoaded: " + message);
		// Shown full screen as soon as it loads.
		TapjoyPlugin.ShowFeaturedAppFullScreenAd();
	}
	public void FeaturedAppError(string message)
	{
		print("FeaturedAppError: " + message);
	}

	/* Banner Ad Callback */
	public void DisplayAdLoaded(string message) 
	{ // this is where the banner is ready to be displayed
		print("DisplayAdLoaded: " + message);
			if(!hideBanner)
				TapjoyPlugin.ShowDisplayAd();
	}
	public void DisplayAdError(string message)
	{
		print("DisplayAdError: " + message);
	}
	public void VideoReady(string message)
	{
		print("VideoReady: " + message);
	}
	public void VideoError(string message)
	{
		print("VideoError: " + message);
	}
	public void VideoComplete(string message)
	{
		print("VideoComplete: " + message);
	}
	
	/* Virtual Goods */
	public void VirtualGoodsDownloadListener(string message)
	{
		print("VirtualGoodsDownloadListener: " + message);
	}	
	
	#endregion
}
