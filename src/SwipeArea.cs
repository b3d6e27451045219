/*
 * A trigger box that destroys itself when anything enters. For a tutorial zone it first broadcasts
 * the message and direction as "Tutorial". It also saves val under key in PlayerPrefs when key is
 * set.
 */
using UnityEngine;

public class SwipeArea : MonoBehaviour {
	
	public string tutorialMessage;
	public FingerGestures.SwipeDirection swipeDirection;
	public bool isTutorial;
	public string key;
	public int val;

	// Use this for initialization
	protected void Start () {
		gameObject.layer=Consts.CatDetectorLayer;
		var box=gameObject.GetComponent<BoxCollider>();
		if(!box)
		{
			box=gameObject.AddComponent<BoxCollider>();
		}
		box.size=new Vector3(1,4,1);
		collider.isTrigger=true;
		useGUILayout=false;
		// Tutorial zones with no message get a default one for up or down swipes; other directions
		// keep an empty message.
		if(isTutorial && string.IsNullOrEmpty(tutorialMessage))
		{
			if(swipeDirection==FingerGestures.SwipeDirection.Up)
			{
				tutorialMessage="Swipe up to jump";
			}
			else if(swipeDirection==FingerGestures.SwipeDirection.Down)
			{
				tutorialMessage="Swipe down to slide";
			}
		}
	}
	
	protected void OnDrawGizmos()
	{
		Gizmos.color=new Color(0,0,1,0.2f);
		// Drawn in local space, so the gizmo matches the collider's 1 by 4 by 1 box.
		Gizmos.matrix=transform.localToWorldMatrix;
		Gizmos.DrawCube(Vector3.zero, new Vector3(1,4,1));
	}
	
	protected void OnTriggerEnter(Collider coll)
	{
		if(isTutorial)
		{
			Messenger<TutorialInfo>.Invoke("Tutorial", new TutorialInfo(tutorialMessage, swipeDirection));
			if(!string.IsNullOrEmpty(key))
			{
				PlayerPrefs.SetInt(key, val);
				PlayerPrefs.Save();
			}
		}
		Destroy(gameObject);
	}
}
