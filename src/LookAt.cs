/*
 * Plays a clip on a target Animation and moves this transform through a list of camera frames as
 * the clip's time passes. Each frame sets this object's position from one transform and aims it at
 * another. Once the clip stops playing, the "Game" level loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class LookAt : MonoBehaviour {

	public Animation targetAnimation;
	public AnimationClip clip;
	public CameraInfo[] frames;
	
	Queue<CameraInfo> queue = new Queue<CameraInfo>();
	Transform _transform;
	AnimationState state;
	CameraInfo currentInfo;
	
	void Awake() {
		useGUILayout = false;
		
		_transform = transform;
		targetAnimation.clip = clip;
		targetAnimation.Play();
		state = targetAnimation[clip.name];
		
		foreach(CameraInfo info in frames) {
			queue.Enqueue(info);
		}
		// Frames needs at least one entry; Dequeue on an empty queue throws.
		currentInfo = queue.Dequeue();
	}
	
	void Start() {
		StartCoroutine(checkFinish());
	}
	
	void Update() {
		state.speed = 1;

		// Only the head of the queue is checked, so frames must be sorted by ascending startTime.
		if(queue.Count > 0) {
			CameraInfo info = queue.Peek();
			
			if(info.startTime <= state.time) {
				queue.Dequeue();				
				currentInfo = info;
			}
		}
	}
	
	IEnumerator checkFinish() {
		while(targetAnimation.IsPlaying(clip.name)) {
			yield return 0;
		}
		UI.instance.LoadLevel("Game");
	}
	
	void LateUpdate() {
		// LateUpdate runs after the animation has moved the frame transforms this frame.
		_transform.position = currentInfo.pos.position;
		_transform.rotation = Quaternion.LookRotation(currentInfo.target.position - currentInfo.pos.position);
	}
		
	[System.Serializable]
	public class CameraInfo {
		public float startTime;
		public Transform target;
		public Transform pos;
	}	
}
