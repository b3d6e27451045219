/*
 * Slide motion whose length comes from its clips. MotionStart plays "slide" and queues it three
 * more times, then "slideEnd". It sets motionTime to four slide lengths plus the end clip before
 * scheduling MotionFinish. Awake sets flat, so movement goes through the area's FlatX and rotation
 * is left alone.
 */
using UnityEngine;

public class Slide : MotionBase
{
	private AnimationState state;
	private Vector3 startPosition;
	private Vector3 finishPosition;
	
	private Transform _transform;
	
	public AnimationCurve positionCurve;

	private Vector3 velocity;

	private float time;
	
	// Use this for initialization
	protected virtual void Awake()
	{
		_transform = transform;
		useGUILayout = false;
		flat = true;
	}
	
	public override void MotionStart()
	{
		base.MotionStart();

		_animation.Play("slide");
		_animation.PlayQueued("slide");
		_animation.PlayQueued("slide");
		_animation.PlayQueued("slide");
		_animation.PlayQueued("slideEnd");
		
		motionTime = _animation["slide"].length * 4 + _animation["slideEnd"].length;
		
		Invoke("MotionFinish", motionTime);
		
		startPosition = catTransform.position;
		finishPosition = _transform.position;
	}
	
	public override void MotionUpdate()
	{
		time += Time.deltaTime;
		
		// Uses its own accumulated timer rather than a clip's normalized time, since several clips
		// play in sequence.
		float positionWeight = positionCurve.Evaluate(time / motionTime);
		
		Vector3 location = Vector3.Lerp(startPosition, finishPosition, positionWeight);
		
		SetPosition(location);
		cat.CheckFail();
		cat.CheckBounce();
		Vector3 position = Random.onUnitSphere * 0.15f;
		position.y = 0;
		cat.tapEmitter.transform.localPosition = position;
		// Values 71 to 99 emit, so a particle appears on about 29% of frames.
		if (Random.Range(0, 100) > 70)
		{
			cat.tapEmitter.Emit(1);	
		}		
	}
}
