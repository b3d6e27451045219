/*
 * Tumbling cat body: Start blends the fly animation at half weight, hands the rigidbody to physics
 * with a small push and a random spin, and removes this component after 10 s. Collisions emit dust
 * and shake the camera, and a hit sound plays at most once per 1.5 s.
 */
using UnityEngine;

public class DeadCat : MonoBehaviour
{
	public AudioClip[] hits;
	public ParticleEmitter dust;
	private float lastPain;
	
	protected void Start ()
	{
		useGUILayout = false;
		AnimationState state = animation["fly"];
		state.time = 0f;
		state.layer = 1;
		state.speed = 2;
		state.weight = 0.5f;
		state.blendMode = AnimationBlendMode.Blend;
		state.enabled = true;
		Rigidbody body = rigidbody;
		body.isKinematic = false;
		body.velocity = transform.forward * 0.5f + transform.right * UnityEngine.Random.Range(-2f, 2f);
		body.AddTorque(UnityEngine.Random.onUnitSphere * 20f, ForceMode.Impulse);
		body.useGravity = true;
		Destroy(this, 10f);
	}
	
	protected void OnCollisionEnter(Collision coll)
	{
		dust.Emit(1);
		Messenger<float>.Invoke("Shake", 0.1f);
		if (Time.time > lastPain + 1.5f) {
			lastPain = Time.time;
			SfxQueue.PlayClipAtPoint(hits, transform.position);
		}
	}
}
