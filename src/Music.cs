/*
 * Keeps one persistent music player that cross-fades between looping clips. Each new clip gets its
 * own AudioSource on the same object. Update fades the current source up and all others down, and
 * removes sources once they are silent. The on/off setting is cached statically and saved in
 * PlayerPrefs.
 */
using UnityEngine;

public class Music : MonoBehaviour {
	
	private const string key = "com.prilelor.music";
	private const float maxVolume = 0.5f;
	
	private static bool? enabled = null;
	private static Music instance;
	
	AudioSource current;
	bool needUpdate;
	
	public static bool Enabled {
		get {
			if(enabled is bool == false) {
				// The value is stored inverted: 0 means enabled, so a missing key reads as on.
				enabled = (PlayerPrefs.GetInt(key) == 0);
			}
			return (bool)enabled;
		}
		set {
			if(Enabled != value) {
				enabled = value;
				PlayerPrefs.SetInt(key, value ? 0 : 1);
				PlayerPrefs.Save();
				
				if(instance) {
					// Setting needUpdate makes Update fade toward the new setting.
					instance.needUpdate = true;
				}
			}
		}
	}
	
	public static Music Instance {
		get {
			// Lazily creates the object; its Awake then sets instance and keeps it across scene
			// loads.
			if(!instance) {
				GameObject go = new GameObject("Music");
				instance = go.AddComponent<Music>();
			}
			return instance;
		}
	}
	
	public static void PlayMusic(AudioClip clip) {
		Instance.playMusic(clip);
	}
	
	public static void StopMusic() {
		Instance.stopMusic();
	}
	
	protected void Awake() {
		if(!instance) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else {
			// Any later duplicate destroys itself, leaving one player.
			Destroy(gameObject);
		}
		
		useGUILayout = false;
	}
	
	protected void Update() {
		if(needUpdate) {
			needUpdate = false;
			
			foreach(AudioSource audio in gameObject.GetComponents<AudioSource>()) {
				if(Enabled && audio == current) {
					// Fades at maxVolume per second: from 0 it reaches 0.5 in about one second.
					audio.volume += Time.deltaTime * maxVolume;
					if(audio.volume < maxVolume) {
						needUpdate = true;
					}
				}
				else {
					audio.volume -= Time.deltaTime * maxVolume;
					if(audio.volume > 0) {
						needUpdate = true;
					}
					else if(audio != current) {
						// The current source is never destroyed, even when it is faded out because
						// music is disabled.
						Destroy(audio);
					}
				}
			}
		}
	}
	
	void playMusic(AudioClip clip) {		
		// Asking for the clip already playing does nothing, so it does not restart.
		if(current == null || clip != current.clip) {
			AudioSource audio = gameObject.AddComponent<AudioSource>();		
		
			audio.volume = 0;
			audio.clip = clip;
			current = audio;

			needUpdate = true;

			audio.Play();
			audio.loop = true;
		}
	}
	
	void stopMusic() {
		current = null;
		needUpdate = true;
	}
}
