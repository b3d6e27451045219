/*
 * Drives a one-shot bounce of the cat. MotionStart sets up the "bounce" clip to play once over
 * motionTime and schedules MotionFinish for that moment. It records the cat's position and this
 * object's position, shows the cat's stars and plays a hit sound. Each update moves the cat
 * between the two points by positionCurve, sampled at the clip's normalized time, and MotionStop
 * hides the stars.
 */
using UnityEngine;

public class Bounce : MotionBase
{
	public AudioClip[] hits;
	
	private AnimationState state;
	private Vector3 startPosition;
	private Vector3 finishPosition;
	
	private Transform _transform;
	
	public AnimationCurve positionCurve;

	
	// Use this for initialization
	protected virtual void Awake()
	{
		_transform = transform;
		useGUILayout = false;
	}
	
	public override void MotionStart()
	{
		base.MotionStart();
		
		state = _animation["bounce"];
		state.time = 0f;		
		state.layer = 1;
		// Stretches the clip to span motionTime; for example, a 1 s clip with motionTime 0.5 plays
		// at speed 2.
		state.speed = state.length / motionTime;
		state.weight = 0.5f;
		state.blendMode = AnimationBlendMode.Blend;
		state.enabled = true;
		
		Invoke("MotionFinish", motionTime);

		startPosition = catTransform.position;
		finishPosition = _transform.position;
		
		cat.stars.gameObject.SetActiveRecursively(true);
		
		SfxQueue.PlayClipAtPoint(hits, _transform.position);		
	}
	
	public override void MotionUpdate()
	{
		float normalizedTime = state.normalizedTime;
		
		float positionWeight = positionCurve.Evaluate(normalizedTime);		
		
		SetPosition(Vector3.Lerp(startPosition, finishPosition, positionWeight));
		cat.CheckFail();
	}
	
	public override void MotionStop()
	{	
		if (cat != null && cat.stars != null)
		{
			cat.stars.gameObject.SetActiveRecursively(false);
		}
			
		base.MotionStop();
	}	
}
