/*
 * On the first trigger entry, sends Activate to target, then removes itself so it fires once.
 */
using UnityEngine;

public class Activator : MonoBehaviour
{
	public GameObject target;

	protected void Start(){
		useGUILayout = false;
	}

	protected void OnTriggerEnter(Collider coll){
		target.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
		Destroy(this);
	}
}
