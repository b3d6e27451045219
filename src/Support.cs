/*
 * Keeps a detached support transform directly under the parent Cat at y = 0 with no rotation.
 * Start unparents it so it no longer turns with the cat, and disabling this component destroys it.
 */
using UnityEngine;

public class Support : MonoBehaviour
{

	public Transform target;

	public Transform support;	

	// Use this for initialization
	protected void Start ()
	{
		Cat cat = this.GetParentComponent<Cat>();		
		
		target = cat.transform; 

		support.parent = null;
	}

	protected void OnDisable()
	{
		Destroy(support.gameObject);
	}	
	
	// Update is called once per frame
	protected void Update ()
	{
		Vector3 currentPosition = target.position;
		currentPosition.y = 0;
		support.position = currentPosition;
		support.rotation = Quaternion.identity;
	}
}
