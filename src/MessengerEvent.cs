/*
 * Broadcasts eventType through Messenger once on Start, then destroys its game object.
 */
using UnityEngine;

public class MessengerEvent : MonoBehaviour
{
	
	public string eventType;
	
	// Use this for initialization
	protected void Start() {
		useGUILayout = false;
		
		Messenger.Invoke(eventType);
		Destroy(gameObject);
	}
	
}
