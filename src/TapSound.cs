/*
 * A tiny trigger sphere that takes its tap clips and particle emitter from the Cat that
 * ComponentUtils.GetParentComponent returns. Touching a SupportCube forwards the tap to it;
 * anything else plays a tap sound.
 */
using UnityEngine;

public class TapSound : MonoBehaviour {
	
	private AudioClip[] clips;
	private Transform _transform;

	private ParticleEmitter emitter;

	// Use this for initialization
	protected void Awake () {
		_transform=transform;
	}
	
	// Use this for initialization
	protected void Start () {
		var cat=ComponentUtils.GetParentComponent<Cat>(this);
		emitter=cat.tapEmitter;
		clips=cat.taps;
		var trigger=gameObject.AddComponent<SphereCollider>();
		trigger.radius=0.03f;
		trigger.isTrigger=true;
		gameObject.layer=0;
	}
	
	protected void OnTriggerEnter(Collider coll)
	{
		var supCube = coll.GetComponent<SupportCube>();
		if (supCube)
		{
			supCube.OnTap(_transform);
		}
		else 
		{
			SfxQueue.PlayClipAtPoint(clips, _transform.position);
			// Random.Range with ints excludes 100, so 31 to 99 pass, emitting particles 69% of the
			// time.
			if(Random.Range(0,100)>30)
			{
				emitter.transform.position=_transform.position;
				emitter.Emit();
			}
		}
	}
}
