/*
 * Throws the object up and forward with random sideways speed and spin under gravity. It plays a
 * random hit clip when the squared impact force exceeds 0.3 and destroys itself after five
 * seconds.
 */
using UnityEngine;

public class SoundHits : MonoBehaviour {
	
	public AudioClip[] hits;
	
	// Use this for initialization
	protected void Start () {
		useGUILayout=false;
		var body=rigidbody;
		body.isKinematic=false;
		body.velocity=Vector3.up*2+transform.forward+transform.right*Random.Range(-2f,2f);
		body.AddTorque(Random.onUnitSphere*30f, ForceMode.Impulse);
		body.useGravity=true;
		Destroy(gameObject, 5);
	}
	
	protected void OnCollisionEnter(Collision coll)
	{
		if(coll.impactForceSum.sqrMagnitude>0.3f)
		{
			SfxQueue.PlayClipAtPoint(hits, transform.position);
		}
	}
}
