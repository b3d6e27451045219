/*
 * Drives a crow that follows the cat, may attack it, and then leaves. Start runs attention: five
 * seconds of flying at height 1.5 toward the target, then flyAway. A CatHitch during attention
 * switches to atack, which pulls the crow onto the cat, calls Fail once and keeps it crying; a
 * hitch outside attention restarts attention, and CatFail sends the crow away. Both atack and
 * flyAway unsubscribe from these events.
 */
using UnityEngine;
using System.Collections;

public class Crow : MonoBehaviour
{
	public Animation _animation;
	public AnimationCurve yCurve;
	public AnimationCurve angleZCurve;
	public AnimationCurve angleXCurve;
	public Transform body;
	Transform _transform;
	public Transform target;
	public AudioClip[] flyClips;
	public AudioClip[] atackClips;
	/// <summary>
	/// Set when attention starts and cleared only when an attack starts.
	/// </summary>
	bool isAttention;
	
	protected void Awake ()
	{
		useGUILayout = false;
		_transform = transform;
	}
	
	protected void Start()
	{
		StartCoroutine(attention());
	}
	
	protected void OnEnable()
	{
		Messenger<Cat>.AddListener("CatHitch", catHitch);
		Messenger<Cat>.AddListener("CatFail", catFail);
	}
	
	protected void OnDisable()
	{
		Messenger<Cat>.RemoveListener("CatHitch", catHitch);
		Messenger<Cat>.RemoveListener("CatFail", catFail);
	}
	
	private void catFail(Cat cat)
	{
		StopAllCoroutines();
		StartCoroutine(flyAway());
	}
	
	private void catHitch(Cat cat)
	{
		if (!isAttention) {
			StopAllCoroutines();
			StartCoroutine(attention());
		} else {
			StopAllCoroutines();
			StartCoroutine(atack(cat));
		}
	}
	
	private IEnumerator atack(Cat cat)
	{
		// Unsubscribing first means later CatHitch or CatFail events cannot interrupt the attack.
		Messenger<Cat>.RemoveListener("CatHitch", catHitch);
		Messenger<Cat>.RemoveListener("CatFail", catFail);
		isAttention = false;
		
		SfxQueue.PlayClipAtPoint(atackClips, _transform.position);
		target = cat.transform;
		AnimationState atack = _animation["atack"];
		atack.speed = 2;
		atack.blendMode = AnimationBlendMode.Blend;
		atack.wrapMode = WrapMode.Loop;
		atack.enabled = true;
		_animation.Play("atack");
		bool failed = false;
		Vector3 random = UnityEngine.Random.onUnitSphere;
		// The loop ends at normalizedTime 2, after two passes of the looping clip, or as soon as
		// the target is destroyed.
		while (atack.normalizedTime < 2 && target) {
			// Below normalizedTime 0.5 the lerp factor grows from 0 to 1, so the crow reaches the
			// cat by 0.5; after that it calls Fail once and drifts to a random point near the cat
			// at height 2.
			if (atack.normalizedTime < 0.5f) {
				Vector3 pos = target.position + Vector3.up * 0.4f;
				_transform.position = Vector3.Lerp(_transform.position, pos, atack.normalizedTime * 2f);
			} else {
				if (!failed) {
					cat.Fail();
					failed = true;
				}
				Vector3 pos = target.position + random * 2f;
				pos.y = 2f;
				_transform.position = Vector3.Lerp(_transform.position, pos, Time.deltaTime * 2f);
				_transform.rotation = Quaternion.Lerp(_transform.rotation, Quaternion.LookRotation(pos - _transform.position), Time.deltaTime * 1f);
			}
			yield return new WaitForEndOfFrame();
		}
		StartCoroutine(flyAway());
		StartCoroutine(cries());
	}
	
	private IEnumerator cries()
	{
		while (true) {
			// Random.Range with int arguments returns 3 or 4, so a cry plays every 3 or 4 seconds
			// until the crow is destroyed.
			yield return new WaitForSeconds(UnityEngine.Random.Range(3, 5));
			SfxQueue.PlayClipAtPoint(flyClips, _transform.position);
		}
	}
	
	private IEnumerator attention()
	{
		isAttention = true;
		AnimationState fly = _animation["fly"];
		fly.speed = 2;
		fly.blendMode = AnimationBlendMode.Blend;
		fly.wrapMode = WrapMode.Loop;
		fly.enabled = true;
		_animation.Play("fly");
		SfxQueue.PlayClipAtPoint(flyClips, _transform.position);
		float time = 0f;
		while (time < 5f) {
			float normal = fly.normalizedTime;
			body.localEulerAngles = new Vector3(angleXCurve.Evaluate(normal), 0f, angleZCurve.Evaluate(normal));
			body.localPosition = body.up * yCurve.Evaluate(normal);
			// With no target, the first Cat found in the scene is adopted, such as a newly spawned
			// cat.
			if (!target) {
				Cat cat = (Cat)FindObjectOfType(typeof(Cat));
				if (cat) {
					target = cat.transform;
				}
			}
			if (target) {
				Vector3 pos = target.position;
				pos.y = 1.5f;
				_transform.position = Vector3.Lerp(_transform.position, pos, Time.deltaTime * 3f);
				_transform.rotation = Quaternion.Lerp(_transform.rotation, Quaternion.LookRotation(pos - _transform.position), Time.deltaTime * 1f);
			}
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		StartCoroutine(flyAway());
	}
	
	private IEnumerator flyAway()
	{
		Messenger<Cat>.RemoveListener("CatHitch", catHitch);
		Messenger<Cat>.RemoveListener("CatFail", catFail);
		AnimationState fly = _animation["fly"];
		fly.speed = 2;
		fly.blendMode = AnimationBlendMode.Blend;
		fly.wrapMode = WrapMode.Loop;
		fly.enabled = true;
		_animation.Play("fly");
		Transform cameraTransform = Camera.main.transform;
		// Heads for a point 10 units to the camera's right at height 2; velocity is normalised, so
		// the crow flies at 1 unit per second for 5 s, then destroys itself.
		Vector3 target = cameraTransform.position + cameraTransform.right * 10f;
		target.y = 2f;
		Vector3 velocity = (target - _transform.position).normalized;
		float time = 0f;
		while (time < 5f) {
			time += Time.deltaTime;
			_transform.rotation = Quaternion.Lerp(_transform.rotation, Quaternion.LookRotation(velocity), Time.deltaTime * 1f);
			_transform.position += velocity * Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		Destroy(gameObject);
	}
}
