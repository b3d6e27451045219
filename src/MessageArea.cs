/*
 * Trigger box that fires once. When a collider belonging to a Cat enters, it sends the message
 * name to that cat via SendMessage, with no receiver required, and then destroys itself. Start
 * puts it on the cat detector layer and sizes a BoxCollider, added if absent, to 1.5×4×1.5, the
 * same box the gizmo draws.
 */
using UnityEngine;

public class MessageArea : MonoBehaviour
{
	public string message;
	
	// Use this for initialization
	protected void Start() {

		gameObject.layer = Consts.CatDetectorLayer;

		BoxCollider collider = gameObject.GetComponent<BoxCollider>();
		
		if (collider == null) {
			collider = gameObject.AddComponent<BoxCollider>();
		}
	
		collider.size = new Vector3(1.5f, 4, 1.5f);
		this.collider.isTrigger = true;
		useGUILayout = false;
	}
	
	protected void OnDrawGizmos()
	{
		Gizmos.color = new Color(0f, 1.0f, 1.0f, 0.2f);
		Gizmos.matrix = transform.localToWorldMatrix;
	
		Gizmos.DrawCube(Vector3.zero, new Vector3(1.5f, 4, 1.5f));
	}
	
	protected void OnTriggerEnter(Collider coll)
	{			
		Cat cat = coll.GetParentComponent<Cat>();
		if (cat != null)
		{
			cat.SendMessage(message, SendMessageOptions.DontRequireReceiver);
			Destroy(gameObject);
		}
	}	

}
