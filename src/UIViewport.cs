/*
 * Fits this camera's viewport each frame to the screen rectangle between topLeft and bottomRight,
 * as seen by sourceCamera.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
	
	private Camera mCam;
	
	void Start()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}
	

	void LateUpdate()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 p0 = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 p1 = sourceCamera.WorldToScreenPoint(bottomRight.position);
			
			// Pixel corners divided by screen size give a normalized rect. Its bottom edge comes
			// from bottomRight.
			Rect rect = new Rect(p0.x / Screen.width,
				p1.y / Screen.height,
				(p1.x - p0.x) / Screen.width,
				(p0.y - p1.y) / Screen.height);
						
			// The orthographic size follows the rect height. With fullSize 1 and half the screen
			// height, it is 0.5.
			float scale = fullSize * rect.height;
						
			// Assigning only on change avoids redundant camera updates.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != scale) mCam.orthographicSize = scale;
			
		}
	}
}
