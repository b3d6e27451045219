/*
 * On trigger entry, sends Alarm up the parent chain, then destroys its object.
 */
using UnityEngine;

public class Alarm : MonoBehaviour
{
	protected void OnTriggerEnter(Collider coll){
		SendMessageUpwards("Alarm", SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
}
