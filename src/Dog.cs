/*
 * A dog that sits until the Activate coroutine runs, then plays Run with a sound for 5 s and sits
 * again. Update moves it forward at speed only while the Run state is enabled.
 */
using UnityEngine;
using System.Collections;

public class Dog : MonoBehaviour
{
	public float speed;
	private Transform _transform;
	AnimationState run;
	public AudioClip activatedClip;
	
	protected void Awake ()
	{
		useGUILayout = false;
		_transform = transform;
		run = animation["Run"];
		animation.Play("Sit");
	}
	
	protected void Start ()
	{
		useGUILayout = false;
	}
	
	protected IEnumerator Activate()
	{
		animation.Play("Run");
		SfxQueue.PlayClipAtPoint(activatedClip, _transform.position);
		yield return new WaitForSeconds(5);
		animation.Play("Sit");
	}
	
	protected void Update ()
	{
		if (run.enabled) {
			_transform.position += _transform.forward * Time.deltaTime * speed;
		}
	}
}
