/*
 * Trigger zone that offers its motions to the cat. Entry by a collider under a Cat registers it
 * through SetMotionArea, and exit removes it with RemoveMotionArea. When isTutorial is set, each
 * entry also broadcasts "Tutorial" with tutorialMessage and swipeDirection. Start moves it to the
 * cat detector layer and gives it a trigger BoxCollider of 1.2×4×2.5, added if missing, which the
 * blue gizmo mirrors.
 */
using UnityEngine;

public class MotionArea : MonoBehaviour
{
	public MotionBase[] motions;
	
	public bool isActivated;

	public string tutorialMessage;
	public FingerGestures.SwipeDirection swipeDirection;
	public bool isTutorial;
	
	// Use this for initialization
	protected void Awake() {
		isActivated = false;
	}
	
	// Use this for initialization
	protected void Start() {

		gameObject.layer = Consts.CatDetectorLayer;

		BoxCollider collider = gameObject.GetComponent<BoxCollider>();
		
		if (collider == null) {
			collider = gameObject.AddComponent<BoxCollider>();
		}
	
		collider.size = new Vector3(1.2f, 4, 2.5f);
		this.collider.isTrigger = true;
		useGUILayout = false;
	}
	
	protected void OnDrawGizmos()
	{
		Gizmos.color = new Color(0f, 0f, 1.0f, 0.2f);
		Gizmos.matrix = transform.localToWorldMatrix;

		Gizmos.DrawCube(Vector3.zero, new Vector3(1.2f, 4, 2.5f));
	}
	
	protected void OnTriggerEnter(Collider coll)
	{			
		Cat cat = coll.GetParentComponent<Cat>();
		if (cat != null)
		{
			cat.SetMotionArea(this);
			if (isTutorial == true)
			{
				Messenger<TutorialInfo>.Invoke("Tutorial", new TutorialInfo(tutorialMessage, swipeDirection));
			}
		}
	}

	protected void OnTriggerExit(Collider coll)
	{			
		Cat cat = coll.GetParentComponent<Cat>();
		if (cat != null)
		{
			cat.RemoveMotionArea(this);
		}
	}
}
