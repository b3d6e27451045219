/*
 * Makes a bird that eats in place until it is alarmed, then flies off toward the main camera while
 * tweeting, and removes itself after five seconds. The fly and tweet coroutines run at the same
 * time, and both end when the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bird : MonoBehaviour {
		public Transform center;
		public AudioClip[] tweets;
		public ParticleEmitter plumes;

// start is called on the frame when a script is enabled just before
// any of the update methods is called the first time
		protected void Start() {
				animation.Play("eat");
				plumes.emit = false;
		}

		protected void Alarm() {
				plumes.Emit(1);
				// Both coroutines are started together, so the tweets follow the bird for the
				// whole flight.
				StartCoroutine(fly());
				StartCoroutine(tweet());
		}

		private IEnumerator fly() {
				var trans = transform;
				trans.parent = null;
				var angle = Random.value * 360;
				// The heading points from the bird to the main camera, raised one unit upward.
				var dir = (Camera.main.transform.position - trans.position + Vector3.up * 1).normalized;
				trans.rotation = Quaternion.LookRotation(dir);
				var curve = Random.Range(-5f, 5f);
				var time = 0f;
				animation.CrossFade("fly", 0.1f);
				// The bird moves 6 units per second along its forward axis and turns by a random
				// rate from -5 to 5, so each bird curves differently.
				while (time < 5) {
						trans.position += trans.forward * 6 * Time.deltaTime;
						trans.RotateAround(Vector3.up, curve * Time.deltaTime);
						time += Time.deltaTime;
						yield return new WaitForEndOfFrame();
				}
				Destroy(gameObject);
		}

		private IEnumerator tweet() {
				// Each clip is waited out for its full length before the next random pick starts.
				while (true) {
						var clip = ArrayUtils.RandomItem(tweets);
						SfxQueue.PlayClipAtPoint(clip, center.position);
						yield return new WaitForSeconds(clip.length);
				}
		}
}
