/*
 * Turns this object's camera with the main camera so the dome renders in step with the view.
 */
using UnityEngine;

public class Skydome : MonoBehaviour {
	
	Transform mainCameraTransform;
	Transform _transform;
	
	protected void Start () {
		mainCameraTransform = Camera.main.transform;
		_transform = transform;
		// Field of view is copied only once here; later changes to the main camera are not
		// followed.
		camera.fieldOfView = Camera.main.fieldOfView;
	}
	
	protected void Update () {
		_transform.rotation = mainCameraTransform.rotation;
	}
}
