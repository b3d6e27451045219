/*
 * Moves the cat sideways toward this object using the same scheme as a bounce, but picks a left or
 * right clip. The clip is stretched to motionTime and MotionFinish is scheduled for that moment.
 * Each update moves the cat along positionCurve and checks for fail and bounce, and the cat's dust
 * emits until MotionStop.
 */
using UnityEngine;

public class Hitch : MotionBase
{
	public AudioClip[] hits;
	
	private AnimationState state;
	private Vector3 startPosition;
	private Vector3 finishPosition;
	
	private Transform _transform;
	
	public AnimationCurve positionCurve;
	
	public int direction;
	
	private Vector3 velocity;

	
	// Use this for initialization
	protected virtual void Awake()
	{
		_transform = transform;
		useGUILayout = false;
	}
	
	public override void MotionStart()
	{
		base.MotionStart();
		
		// A direction of 0 means "pick at random". The choice is written back into the field, so a
		// later start on the same object reuses it.
		if (direction == 0)
		{
			// Range(0, 100) returns 0 to 99, so 51 to 99 (49 of 100 draws) give -1 and 0 to 50
			// give 1.
			if (Random.Range(0, 100) > 50)
			{
				direction = -1;
			}
			else
			{
				direction = 1;
			}
		}
		
		// Only -1 selects the left clip; any other value, including 2, plays "hitchRight".
		if (direction == -1)
		{
			state = _animation["hitchLeft"];
		}
		else
		{
			state = _animation["hitchRight"];
		}
		
		state.time = 0f;		
		state.layer = 1;
		state.speed = state.length / motionTime;
		state.weight = 0.5f;
		state.blendMode = AnimationBlendMode.Blend;
		state.enabled = true;
		
		Invoke("MotionFinish", motionTime);

		startPosition = catTransform.position;
		finishPosition = _transform.position;
		
		cat.dust.emit = true;
		
		SfxQueue.PlayClipAtPoint(hits, _transform.position);		
	}
	
	public override void MotionUpdate()
	{
		float normalizedTime = state.normalizedTime;
		float positionWeight = positionCurve.Evaluate(normalizedTime);
		
		SetPosition(Vector3.Lerp(startPosition, finishPosition, positionWeight));	
		cat.CheckFail();
		cat.CheckBounce();
	}
	
	public override void MotionStop()
	{	
		cat.dust.emit = false;
		
		base.MotionStop();
	}	
}
