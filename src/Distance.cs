/*
 * Sums the distance the object moves, sampled every fifth frame, and sends PointsAdded 10 whenever
 * the total crosses a multiple of ten.
 */
using UnityEngine;

public class Distance : MonoBehaviour
{
	private float value;
	private Transform _transform;
	private Vector3 prevPosition;
	private Cat cat;
	
	protected void Start ()
	{
		useGUILayout = false;
		_transform = transform;
		prevPosition = _transform.position;
		cat = GetComponent<Cat>();
		Messenger<float>.Invoke("DistanceChanged", value);
	}
	
	protected void Update ()
	{
		if (Time.frameCount % 5 == 0) {
			float delta = (_transform.position - prevPosition).magnitude;
			value += delta;
			// E.g. value 8.5 plus delta 2 gives 10.5, and 0 < 8, so points fire.
			if (Mathf.FloorToInt(value) % 10 < Mathf.FloorToInt(value - delta) % 10) {
				Messenger<int>.Invoke("PointsAdded", 10);
				value -= 10;
			}
			prevPosition = _transform.position;
		}
	}
}
