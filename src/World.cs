using UnityEngine;

public class World : MonoBehaviour {

	public static World instance;
	
	public GameObject[] swipeTips;

	// Use this for initialization
	protected void Awake () {
		// Skips the legacy OnGUI layout pass for this object.
		useGUILayout=false;
	}
	
	// Use this for initialization
	protected void Start () {
	}
	
	// Update is called once per frame
	protected void Update () {
	}
}
