/*
 * Generic one-shot motion that carries the cat from its own position and rotation to this object's
 * over motionTime, while playing clipName. Position follows positionCurve plus an upward offset
 * from upCurve, and rotation follows rotationCurve. Additive lean clips are chosen at start from
 * the target's angles relative to the cat, and are positioned together by bendCurve. MotionFinish
 * snaps the cat onto the target before reporting, and MotionStop disables the clip and every
 * additive.
 */
using UnityEngine;
using System.Collections.Generic;

public class Motion : MotionBase
{
	
	public string clipName;
	
	public AnimationCurve positionCurve;
	public AnimationCurve rotationCurve;
	public AnimationCurve upCurve;
	public AnimationCurve bendCurve;
	
	public AudioClip[] starts;
	
	protected Transform _transform;
	
	protected AnimationState state;
	
	protected Vector3 startPosition;
	protected Quaternion startRotation;
	
	protected Vector3 finishPosition;
	protected Quaternion finishRotation;
	
	protected Vector3 eulerAngles;
	
	private AnimationState tiltL;
	private AnimationState tiltR;
	
	private List<AnimationState> additives = new List<AnimationState>(5); 
	
	protected virtual void Awake()
	{
		_transform = transform;
		useGUILayout = false;
	}
	
	public override void MotionStart()
	{
		base.MotionStart();
		
		startPosition = catTransform.position;
		startRotation = catTransform.rotation;
		
		finishPosition = _transform.position;
		finishRotation = _transform.rotation;
		
		// Parenting briefly to the cat makes localEulerAngles express this object's rotation
		// relative to the cat. Unparenting afterwards puts it back at the top of the hierarchy.
		_transform.parent = catTransform;
		eulerAngles = VectorUtils.NormalizeAngles(_transform.localEulerAngles);
		_transform.parent = null;
		
		state = _animation[clipName];
		state.time = 0f;
		state.layer = 1;
		state.speed = state.length / motionTime;
		state.weight = 0.5f;
		state.blendMode = AnimationBlendMode.Blend;
		state.enabled = true;

		
		Invoke("MotionFinish", motionTime);			

		// Clearing first means only this run's additives are moved and later disabled.
		additives.Clear();
		
		// A yaw beyond 10 degrees picks "yr" or "yl" with weight angle/45; for example, 30° gives
		// 0.67. Within ±10 degrees, the target's sideways offset in the cat's local space decides
		// instead. In that case the absolute x is the weight once it exceeds 0.1.
		if (eulerAngles.y > 10)
		{
			initializeAdditive("yr", Mathf.Abs(eulerAngles.y / 45f));
		}
		else if (eulerAngles.y < -10)
		{
			initializeAdditive("yl", Mathf.Abs(eulerAngles.y / 45f));
		}
		else
		{
			Vector3 localPosition = catTransform.InverseTransformPoint(finishPosition);
			if (localPosition.x > 0.1f)
			{
				initializeAdditive("yr", Mathf.Abs(localPosition.x));
			}
			else if (localPosition.x < -0.1f)
			{
				initializeAdditive("yl", Mathf.Abs(localPosition.x));
			}				
		}
		
		
		
		// A roll beyond 10 degrees picks "tilt90L" for positive values and "tilt90R" for negative
		// ones, with weight |z|/120; for example, 60° gives 0.5. Pitch uses "xdown" or "xup" at
		// |x|/45.
		if (eulerAngles.z > 10)
		{
			initializeAdditive("tilt90L", Mathf.Abs(eulerAngles.z / 120));
		}
		else if (eulerAngles.z < -10)
		{
			initializeAdditive("tilt90R", Mathf.Abs(eulerAngles.z / 120));
		}	
		
		if (eulerAngles.x > 10)
		{
			initializeAdditive("xdown", Mathf.Abs(eulerAngles.x / 45f));
		}
		else if (eulerAngles.x < -10)
		{
			initializeAdditive("xup", Mathf.Abs(eulerAngles.x / 45f));
		}
		
		// Values 0 to 19 out of 0 to 99 trigger the sound, a 20 in 100 chance.
		if (Random.Range(0, 100) < 20)
		{
			SfxQueue.PlayClipAtPoint(starts, catTransform.position);	
		}
	}
	
	private AnimationState initializeAdditive(string clipName, float weight)
	{
		AnimationState state = _animation[clipName];
		state.wrapMode = WrapMode.PingPong;
		state.speed = 0.1f;
		state.weight = weight;
		state.layer = 10;
		state.enabled = true;
		state.blendMode = AnimationBlendMode.Additive;
		
		additives.Add(state);
		
		return state;
	}
	
	private void updateAdditives()
	{
		// Every additive shares one time, read from bendCurve at the main clip's normalized time.
		float time = bendCurve.Evaluate(state.normalizedTime);
		
		foreach (AnimationState item in additives)
		{
			item.normalizedTime = time;
		}
	}
	
	public override void MotionUpdate()
	{	
		float normalizedTime = state.normalizedTime;
		
		float positionWeight = positionCurve.Evaluate(normalizedTime);
		float rotationWeight = rotationCurve.Evaluate(normalizedTime);			
		
		SetPosition(Vector3.Lerp(startPosition, finishPosition, positionWeight) + Vector3.up * upCurve.Evaluate(normalizedTime));
		SetRotation(Quaternion.Lerp(startRotation, finishRotation, rotationWeight));
		updateAdditives();
		// The base update runs the bounce check when checkBounce is set.
		base.MotionUpdate();
	}
	
	
	public override void MotionStop()
	{	
		_animation.Stop(clipName);
		
		foreach (AnimationState item in additives)
		{
			item.enabled = false;
		}
		
		state.enabled = false;
		
		base.MotionStop();
	}
	
	public override void MotionFinish()
	{
		// Snapping here puts the cat exactly on the target whatever the curves' final values.
		SetPosition(finishPosition);
		SetRotation(finishRotation);
		
		base.MotionFinish();
	}
}
