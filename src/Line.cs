/*
 * Balancing walk along a line. MotionStart starts a looping walk clip and six additive clips on a
 * high layer: tail, 90-degree tilt, and "zl"/"zr". Each update turns device tilt or the arrow keys
 * into a smoothed user force. It adds a random drift and a gravity term from the current tilt, and
 * integrates these into tilt. The additive clips are positioned from tilt and user force by
 * setting their normalizedTime. The guide object walks forward snapped to the ground, and the cat
 * eases after it. A tilt beyond maxTilt fails the cat.
 */
using UnityEngine;

public class Line : MotionBase
{
	
	private const float maxTilt = 0.85f;
	
	private Transform _transform;
	
	private AnimationState walk;
	private AnimationState tiltL;
	private AnimationState tiltR;
	private AnimationState zR;
	private AnimationState zL;
	private AnimationState tailR;
	private AnimationState tailL;
	
	private float userForse;
	private float randomForse;
	private float tilt;
	
	public float balance;
	
	// Use this for initialization
	protected void Awake()
	{
		_transform = transform;
	}	
	
	private void Start()
	{
		// Announces this line to listeners of "LineStart" once the object starts.
		Messenger<Line>.Invoke("LineStart", this);
	}

	public override void MotionStart()
	{
		base.MotionStart();
		
		_animation = cat.animation;
		
		walk = _animation["walkByLine"];
		walk.wrapMode = WrapMode.Loop;
		walk.blendMode = AnimationBlendMode.Blend;
		walk.speed = 2.5f;
		walk.weight = 0.5f;
		walk.enabled = true;
		
		tailL = initializeAdditive("tailL", 1f);
		tailR = initializeAdditive("tailR", 1f);
		
		tiltL = initializeAdditive("tilt90L", 1f);
		tiltR = initializeAdditive("tilt90R", 1f);
		
		zL = initializeAdditive("zl", 0.9f);
		zR = initializeAdditive("zr", 0.9f);
		
		// The initial drift is drawn from -3 to 3 and clamped to ±1.5, so about half of all draws
		// land exactly on a limit.
		randomForse = Mathf.Clamp(Random.Range(-3f, 3f), -1.5f, 1.5f);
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
		
		// The mask is layer 8 only; it casts 2 units down from 1 unit above, and if
		// nothing is hit the position stays unchanged.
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
		float tiltScreen = Cat.GetTilt();
		
		// Every 60th frame picks a new drift in ±1, clamped to ±0.6.
		if (Time.frameCount % 60 == 0)
		{
			randomForse = Mathf.Clamp(Random.Range(-1f, 1f), -0.6f, 0.6f);
		}
		
		if (tiltScreen != 0f)
		{
			// Device tilt takes priority over the arrow keys. The force moves toward -4 times the
			// screen tilt at a rate of 3 per second, and is clamped to ±1.2 afterwards.
			userForse = Mathf.Lerp(userForse, -tiltScreen * 4, Time.deltaTime * 3);	
		}
		else if (Input.GetKey(KeyCode.RightArrow))
		{
			userForse = Mathf.Lerp(userForse, 1.2f, Time.deltaTime * 3);	
		}
		else if (Input.GetKey(KeyCode.LeftArrow))
		{
			userForse = Mathf.Lerp(userForse, -1.2f, Time.deltaTime * 3);
		}
		else
		{
			userForse = Mathf.Lerp(userForse, 0, Time.deltaTime * 3);
		}
		
		userForse = Mathf.Clamp(userForse, -1.2f, 1.2f);
		
		float tiltDegrees = tilt * 90f;
		
		// Gravity grows with the lean. For example, tilt 0.5 becomes 45 degrees, and sin 45° ≈
		// 0.71 pushes further the same way; it is halved when applied.
		float gforse = Mathf.Sin(tiltDegrees * Mathf.Deg2Rad);
		
		
		float resultForse = randomForse;
		
		// Past half tilt the random drift is dropped, so only user force and gravity act.
		if (Mathf.Abs(tilt) > 0.5f)
		{
			resultForse = 0;
		}
		
		
		// Example: tilt 0.2, userForse -0.5 and drift 0.3 give gforse sin 18° ≈ 0.31. The rate is
		// then -0.5 + 0.3 + 0.155 = -0.045 per second, times deltaTime.
		tilt = Mathf.Clamp(tilt + (userForse + resultForse + gforse * 0.5f) * Time.deltaTime, -1f, 1f);
		
		tiltL.normalizedTime = -tilt;
		tiltR.normalizedTime = tilt;
		
		zR.normalizedTime = -userForse;
		zL.normalizedTime = userForse;
		
		tailL.normalizedTime = -userForse;
		tailR.normalizedTime = userForse;
		
		// The guide advances 2.5 units per second along its forward axis and is dropped onto
		// ground found within 1 unit above or below. The cat then lerps toward it by deltaTime
		// each frame, so it trails behind.
		_transform.position = GetFloor(_transform.position + _transform.forward * Time.deltaTime * 2.5f);
		catTransform.position = Vector3.Lerp(catTransform.position, _transform.position, Time.deltaTime);
		
		// balance is tilt as a fraction of the fail limit: ±1 at the edge.
		balance = tilt / maxTilt;
		if (Mathf.Abs(tilt) > maxTilt)
		{
			cat.Fail();			
		}	
		
		cat.CheckBounce();
	}
	
	public override void MotionStop()
	{
		walk.enabled = false;
		tiltL.normalizedTime = 0f;
		tiltL.enabled = false;
		tiltR.normalizedTime = 0f;
		tiltR.enabled = false;
		tailL.enabled = false;
		tailR.enabled = false;
		zR.enabled = false;
		zL.enabled = false;
		
		base.MotionStop();
	}
}
