/*
 * Sound effect switch kept in PlayerPrefs. Static helpers play one-shot clips only while enabled.
 * Each Sfx component mirrors the setting onto its own AudioSource.
 */
using UnityEngine;

public class Sfx : MonoBehaviour {
	
	private const string key = "com.prilelor.sfx";
	
	private static bool? enabled = null;

	public static bool Enabled {
		get {
			if(enabled is bool == false) {
				// Stored inverted: 0 means enabled, so a missing key reads as on.
				enabled = (PlayerPrefs.GetInt(key) == 0);
			}
			return (bool)enabled;
		}
		set {
			if(Enabled != value) {
				enabled = value;
				PlayerPrefs.SetInt(key, value ? 0 : 1);
				PlayerPrefs.Save();
				
				// Only objects found in the scene are updated; others pick up the setting in
				// Start.
				foreach(Sfx sfx in FindSceneObjectsOfType(typeof(Sfx))) {
					sfx.OnSfxEnabledChanged();
				}
			}
		}
	}
	
	public static void PlayClipAtPoint(AudioClip[] clips, Vector3 point) {
		if(Enabled && clips != null) {
			// Picks one clip at random, then checks it in the single-clip overload.
			PlayClipAtPoint(clips.RandomItem(), point);
		}
	}
	
	public static void PlayClipAtPoint(AudioClip clip, Vector3 point) {
		if(Enabled && clip) {
			AudioSource.PlayClipAtPoint(clip, point);
		}
	}
	
	protected void Start() {
		OnSfxEnabledChanged();
	}
	
	protected void OnSfxEnabledChanged() {
		if(audio) {
			audio.enabled = Enabled;
		}
	}
}
