/*
 * Static bridge to a Java plugin on Android. The static constructor gets the player's current
 * activity and the plugin class once. Each public method then calls a static Java method by name,
 * passing that activity. initSwarm must run before the others.
 */
using UnityEngine;
using System;

public class Swarm : MonoBehaviour
{
	// java class of the plugin
	static AndroidJavaClass swarmConnectClass;

	// the unity player activity
	static AndroidJavaObject currentActivity;

	/// <summary>
	/// A static constructor runs once, before the first use of any static member, so every method
	/// shares the same activity and class references.
	/// </summary>
	static Swarm ()
	{
		Debug.Log("inside Swarm constructor");
		// The Java player class exposes the running activity through its static currentActivity
		// field.
		var player_class = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

		//get the activities so we can set them for each connection
		currentActivity = player_class.GetStatic<AndroidJavaObject>("currentActivity");

		//get the android classes that have the static methods we want to call
		swarmConnectClass = new AndroidJavaClass("com.quaravo.swarmplugin.SwarmPluginActivity");
	}

	public static void startSwarm ()
	{
		Debug.Log("in startSwarm");
		print("swarmConnectClass =" + swarmConnectClass);
		print("currentActivity =" + currentActivity);
		// CallStatic looks up the Java method by name and arguments, so these strings must match
		// the plugin.
		swarmConnectClass.CallStatic ("startSwarm", currentActivity);
		Debug.Log("made call to startSwarm");
	}

	public static void endSwarm ()
	{
		Debug.Log("in endSwarm");
		swarmConnectClass.CallStatic ("endSwarm", currentActivity);
		Debug.Log("made call to endSwarm");
	}

	public static void initSwarm ()
	{
		Debug.Log("in initSwarm");
		// Passes the activity plus an app id and auth string to the plugin's initSwarm.
		swarmConnectClass.CallStatic ("initSwarm", currentActivity, "YOUR_SWARM_APP_ID", "YOUR_SWARM_APP_AUTH");
		Debug.Log("made call to initSwarm");
	}

	public static void showLeaderBoard ()
	{
		// GetRawClass returns the underlying JNI class pointer, which is only printed here.
		print("swarmConnectClass =" + swarmConnectClass.GetRawClass());
		print("currentActivity =" + currentActivity.GetRawClass());
		swarmConnectClass.CallStatic ("showLeaderboardsSwarm", currentActivity);
		Debug.Log("made call to showLeaderBoard");

	}

	public static void submitScore (int score)
	{
		Debug.Log("in submit score");
		// The score reaches the Java method as a string, so 1200 is sent as "1200".
		String s = score.ToString ();
		print("score is " + s);
		print("swarmConnectClass =" + swarmConnectClass.GetRawClass());
		print("currentActivity =" + currentActivity.GetRawClass());
		swarmConnectClass.CallStatic ("submitScoreSwarm", currentActivity, s);
		Debug.Log("made call to submitScore");
	}
}
