/*
 * Trigger that hands the cat to its Obstacle handler when a collider under a Cat enters. It also
 * plays a crash sound and clones ruines with this transform, if set. With an explode system set,
 * the system is unparented and played so that destroying this whole object leaves it running.
 * Without one, only this component is removed.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour {

	public ParticleSystem explode;

	public AudioClip[] crash;

	public Transform ruines;

	// Use this for initialization
	protected void Start () {
		useGUILayout = false;

		gameObject.layer = Consts.CatDetectorLayer;

		collider.isTrigger = true;
	}

	protected void OnTriggerEnter(Collider coll) {
		Cat cat = coll.GetParentComponent<Cat>();
		if (cat != null) {
			cat.Obstacle(this);
			
			SfxQueue.PlayClipAtPoint(crash, transform.position);

			if (ruines != null) {
				ComponentUtils.Clone<Transform>(ruines, transform);
			}

			if (explode != null) {
				explode.Play();
				explode.transform.parent = null;
				
				Destroy(gameObject);
			}
			else {
				Destroy(this);
			}
		}
	}
}
