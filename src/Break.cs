/*
 * On first collision, schedules this component, the rigidbody, the collider, the object and its
 * parent for destruction after time seconds. The object must have a parent.
 */
using UnityEngine;

public class Break : MonoBehaviour
{
	public float time;

	protected void Start(){
		useGUILayout = false;
	}

	protected void OnCollisionEnter(Collision collision){
		Debug.Log("collider");
		DestroyObject(this, time);
		Destroy(this, time);
		Destroy(rigidbody, time);
		Destroy(collider, time);
		Destroy(gameObject, time);
		Destroy(transform.parent.gameObject, time);
	}
}
