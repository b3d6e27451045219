using UnityEngine;

public class AutoDestroy : MonoBehaviour {
	
	public float time;
	
	// Use this for initialization
	protected void Start () {
		useGUILayout = false;
		// time is in seconds counted from Start. Zero destroys the object at the end of the frame.
		Destroy(gameObject, time);
	}
}
