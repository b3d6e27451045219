/*
 * Keeps this object centred on the main camera every frame, so the sky never seems to get closer.
 */
using UnityEngine;

public class Sky : MonoBehaviour {
	
	Transform mainCameraTransform;
	Transform _transform;
	
	protected void Start () {
		mainCameraTransform = Camera.main.transform;
		_transform = transform;
	}
	
	protected void Update () {
		_transform.position = mainCameraTransform.position;
	}
}
