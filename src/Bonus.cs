/*
 * Makes a collectible pickup that spins and bobs its geometry, and is taken when a Cat touches it.
 * A touch on the cat's own layer takes the bonus at once. A touch on another collider under the
 * Cat (when magneted) first pulls the bonus toward the cat. Taking it broadcasts BonusTake, spawns
 * the explosion, plays a sound, may post a notification, and destroys the object.
 */
using UnityEngine;

public class Bonus : MonoBehaviour {
		public string bonusName;
		public int points = 10;
		public bool magneted = true;
		public GameObject explosion;
		public AudioClip[] takes;

		private Transform _transform;

		public Transform geometry;
		private float seed;
		private Vector3 org;
		public string notificationText;
		public string notificationImage;

		/// <summary>
		/// The rest pose of the geometry is saved here so that Update can bob around it rather than
		/// drifting.
		/// </summary>
		protected void Start() {
				useGUILayout = false;
				if (geometry) {
						org = geometry.localPosition;
				}
				_transform = transform;
				gameObject.layer = Consts.BonusLayer;
				collider.isTrigger = true;
				// The random seed from 0 to 1 offsets the bob phase, so nearby bonuses don't move
				// in step.
				seed = Random.value;
		}

		public void Take(Cat cat) {
				// Listeners get the bonus before it is destroyed, so they can still read points
				// and bonusName.
				Messenger<Bonus>.Invoke("BonusTake", this);
				if (explosion) {
						if (geometry) {
								explosion.Clone(geometry.position, Quaternion.identity);
						} else {
								explosion.Clone(transform.position, Quaternion.identity);
						}
				}
				SfxQueue.PlayClipAtPoint(takes, transform.position);
				if (!string.IsNullOrEmpty(notificationText)) {
						Messenger<Notification>.Invoke("Notification", new Notification() { text = notificationText, spriteName = notificationImage });
				}
				Destroy(gameObject);
		}

		protected void OnTriggerEnter(Collider collider) {
				// The Cat is searched for in the collider's parents, so child colliders of the cat
				// (such as a magnet range) also count.
				var cat = collider.GetParentComponent<Cat>();
				if (!cat) {
						return;
				}
				if (collider.gameObject.layer == Consts.CatLayer) {
						Take(cat);
				} else if (magneted) {
						StartCoroutine(pullTo(cat, cat.transform, 0.33f));
				}
		}

		/// <summary>
		/// The bonus is detached first so that a moving parent doesn't carry it. If the target
		/// disappears, the loop ends early and Take still runs.
		/// </summary>
		private System.Collections.IEnumerator pullTo(Cat cat, Transform target, float duration) {
				_transform.parent = null;
				float time = 0;
				var startPos = _transform.position;
				while (target && time < duration) {
						_transform.position = Vector3.Slerp(startPos, target.position, time / duration);
						time += Time.deltaTime;
						yield return new WaitForEndOfFrame();
				}
				Take(cat);
		}

		protected void Update() {
				if (geometry) {
						geometry.RotateAround(Vector3.up, Time.deltaTime);
						// The geometry bobs ±0.1 units around org with a sine wave at 2 radians
						// per second.
						geometry.localPosition = org + new Vector3(0, Mathf.Sin(seed + Time.time * 2) * 0.1f, 0);
				}
		}
}
