/*
 * Plays sound effects through a pool of at most ten AudioSources under one object that persists
 * across scene loads. New sources are created until the pool is full. After that the oldest source
 * is taken back and replayed, which cuts off its sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SfxQueue : MonoBehaviour {

	private static SfxQueue instance;
	int size = 10;
	
	Queue<AudioSource> sources = new Queue<AudioSource>();
	
	public static SfxQueue Instance {
		get {
			if(!instance) {
				GameObject go = new GameObject("SfxQueue");
				DontDestroyOnLoad(go);
				
				instance = go.AddComponent<SfxQueue>();
			}
			return instance;
		}
	}
	
	public static void PlayClipAtPoint(AudioClip[] clips, Vector3 point) {
		if(Sfx.Enabled && clips != null) {
			Instance.Play(clips.RandomItem(), point);
		}
	}
	
	public static void PlayClipAtPoint(AudioClip clip, Vector3 point) {
		// Play itself checks the sfx setting, so this overload plays nothing while sound is off.
		Instance.Play(clip, point);
	}

	public void Play(AudioClip clip, Vector3 point) {
		if(Sfx.Enabled) {
			AudioSource other = null;
			// The eleventh request takes back the source from the first request.
			if(sources.Count >= size) {
				other = sources.Dequeue();
			}
			else {
				other = new GameObject("AudioSource") {
					transform = { parent = transform }
				}.AddComponent<AudioSource>();
			}
			
			other.playOnAwake = false;
			other.transform.position = point;
			other.clip = clip;
			other.Play();
			// Re-enqueuing keeps the queue in order from oldest to newest use.
			sources.Enqueue(other);
		}
	}

}
