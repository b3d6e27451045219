/*
 * Drops the shadow onto land up to 10 units below, 0.01 above the hit and parented to the hit
 * object; with no land below, this component is removed. Disabling destroys the shadow.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{
	public Transform shadow;
	
	protected void Start ()
	{
		useGUILayout = false;
		Ray ray = new Ray(transform.position, Vector3.down);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 10f, Consts.LandLayerMask)) {
			shadow.position = hit.point + Vector3.up * 0.01f;
			shadow.parent = hit.collider.transform;
		} else {
			Destroy(this);
		}
	}
	
	protected void OnDisable()
	{
		if (shadow) {
			Destroy(shadow.gameObject);
		}
	}
}
