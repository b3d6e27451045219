/*
 * Freezes the default animation on its first frame until something enters a 4-unit trigger sphere,
 * then lets it play and destroys the object's collider.
 */
using UnityEngine;

public class Sign : MonoBehaviour {
	
	// Use this for initialization
	protected void Start () {
		var anim=animation[animation.clip.name];
		anim.speed=0;
		anim.time=0;
		anim.enabled=true;
		var trigger=gameObject.AddComponent<SphereCollider>();
		trigger.radius=4;
		trigger.isTrigger=true;
		gameObject.layer=Consts.CatDetectorLayer;
	}
	
	protected void OnTriggerEnter(Collider coll)
	{
		var anim=animation[animation.clip.name];
		anim.speed=1;
		Destroy(collider);
	}
	
	
}
