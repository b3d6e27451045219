using UnityEngine;

public class Rotation : MonoBehaviour
{
	
	private Transform _transform;
	
	public Vector3 localVelocity = Vector3.one;

	// Use this for initialization
	protected void Awake ()
	{
		_transform = transform;
	}
	
	// Update is called once per frame
	protected void Update ()
	{
		// localVelocity is in degrees per second for each axis.
		_transform.localEulerAngles += localVelocity * Time.deltaTime;
	}
}
