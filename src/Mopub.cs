/*
 * Bridges the game to an Android ad plugin through Unity's Java interop. A static constructor
 * binds the Java class once. Each public method then fetches the current activity from UnityPlayer
 * and passes it, with an ad unit id, to one static Java method. The banner methods also keep
 * isBanner in step.
 */
using UnityEngine;

public class MoPub : MonoBehaviour 
{
	private static AndroidJavaClass cls_Facade;	
	/// <summary>
	/// True after showMopubBanner and false after removeBanner; the full-page methods leave it
	/// unchanged.
	/// </summary>
	public static bool isBanner;
	
	static MoPub()
	{
		Debug.Log ("inside Mopub constructor");
		// Runs once, before the first static member is used, so every method below shares this one
		// class handle.
		cls_Facade = new AndroidJavaClass ("com.quaravo.mopub.MoPubTestActivity");
		Debug.Log ("facade is " + cls_Facade);
	}
	
	public static void showMopubBanner()
	{
		Debug.Log ("in showMopubBanner");
		// The using blocks release the Java references to the player class and the activity once
		// the call returns.
		using (AndroidJavaClass actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject act = actClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				Debug.Log ("facade is " + cls_Facade);
				Debug.Log ("activity is "+act);
				cls_Facade.CallStatic("showBanner",act,"YOUR_MOPUB_BANNER_AD_UNIT_ID");
			}
		}

		isBanner = true;
		
		Debug.Log ("made call to showBanner");
		
	}

	public static void removeBanner()
	{
		using (AndroidJavaClass actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject act = actClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				Debug.Log ("facade is " + cls_Facade);
				Debug.Log ("activity is "+act);
				cls_Facade.CallStatic("destroyBanner",act);
			}
		}

		isBanner = false;
	}
	
	public static void showMopubFullPageBanner()
	{
		Debug.Log ("in showMopubFullPageBanner");
		using (AndroidJavaClass actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject act = actClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				Debug.Log ("facade is " + cls_Facade);
				Debug.Log ("activity is "+act);
				cls_Facade.CallStatic("showFullPageBanner",act,"YOUR_MOPUB_FULLPAGE_AD_UNIT_ID");
			}
		}
		
		Debug.Log ("made call to showFullBanner");
	}
	
	public static void loadFullPageBanner()
	{
		Debug.Log ("in loadFullPageBanner");
		using (AndroidJavaClass actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject act = actClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				Debug.Log ("facade is " + cls_Facade);
				Debug.Log ("activity is "+act);
				cls_Facade.CallStatic("loadFUllPageBanner",act,"YOUR_MOPUB_FULLPAGE_AD_UNIT_ID");
			}
		}
		
		Debug.Log ("made call to loadFullBanner");
	}
}
