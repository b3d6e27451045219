/*
 * Walks the cat in a straight line from where it stands to this object at speed units per second,
 * with a looping "walkSpeed" clip. Rotation blends from the start rotation to the target rotation
 * by the fraction of the distance covered. MotionStop disables the walk clip.
 */
using UnityEngine;

public class Walk : MotionBase
{
		
	private Transform _transform;
	
	private AnimationState walk;
	private AnimationState tiltL;
	private AnimationState tiltR;
	private AnimationState zR;
	private AnimationState zL;
	private AnimationState tailR;
	private AnimationState tailL;

	public float speed = 2f;
	
	protected Vector3 startPosition;
	protected Quaternion startRotation;
	
	protected Vector3 finishPosition;
	protected Quaternion finishRotation;
	
	private float distance;
	
	// Use this for initialization
	protected void Awake()
	{
		_transform = transform;
	}

	public override void MotionStart()
	{
		base.MotionStart();
		
		startPosition = catTransform.position;
		startRotation = catTransform.rotation;
		
		finishPosition = _transform.position;
		finishRotation = _transform.rotation;
		
		distance = (startPosition - finishPosition).magnitude;
		
		_animation = cat.animation;
		
		walk = _animation["walkSpeed"];
		walk.wrapMode = WrapMode.Loop;
		walk.blendMode = AnimationBlendMode.Blend;
		// The clip's playback rate is fixed at 2.5 and does not follow the speed field.
		walk.speed = 2.5f;
		walk.weight = 0.5f;
		walk.enabled = true;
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

		return state;
	}	

	private Vector3 GetFloor(Vector3 pos)
	{
		Ray ray = new Ray(new Vector3(pos.x, pos.y + 1f, pos.z), Vector3.down);
		RaycastHit hit;
		
		if (Physics.Raycast(ray, out hit, 2f, Consts.LandLayerMask))
		{
			return hit.point;
		}
		else
		{
			return pos;
		}
	}
	
	// Update is called once per frame
	public override void MotionUpdate()
	{		
		// Direction comes from the fixed endpoints, not the cat's current position, so the heading
		// never corrects mid-walk.
		Vector3 direction = (finishPosition - startPosition).normalized;
		
		catTransform.position += speed * direction * Time.deltaTime;
		
		// A squared distance under 0.3 means within about 0.55 units of the target.
		if ((catTransform.position - finishPosition).sqrMagnitude < 0.3f)
		{
			MotionFinish();
		}
		
		// For example, 2 units into a 4-unit walk gives factor 0.5. Quaternion.Lerp clamps the
		// factor to 1 if the cat overshoots.
		catTransform.rotation = Quaternion.Lerp(startRotation, finishRotation, (catTransform.position - startPosition).magnitude / distance);
		
		cat.CheckBounce();
	}
	
	public override void MotionStop()
	{
		walk.enabled = false;
		
		base.MotionStop();
	}
}
