/*
 * Keeps booleans in PlayerPrefs as 1 or 0; a missing key reads false.
 */
using System;
using UnityEngine;


public static class Utils {
	
	public static bool GetBoolPrefs(String key) {
		return PlayerPrefs.GetInt(key) != 0;
	}
	
	public static void SetBoolPrefs(String key, bool value) {
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
}
