/*
 * Spins the object about the up direction captured in Awake and bobs its local height by 0.1 on a
 * sine of time around its starting position.
 */
using UnityEngine;

public class ItemAnimation : MonoBehaviour
{
	private Transform _transform;
	private Vector3 org;
	private Vector3 up;
	
	protected void Awake()
	{
		useGUILayout = false;
		_transform = transform;
		up = _transform.up;
	}
	
	protected void Start ()
	{
		org = _transform.localPosition;
	}
	
	protected void Update ()
	{
		_transform.RotateAround(up, 0.2f * Time.deltaTime);
		Vector3 org = this.org;
		org.y += Mathf.Sin(Time.time) * 0.1f;
		_transform.localPosition = org;
	}
}
