using UnityEngine;

/// <summary>
/// Info screen. Back or escape returns to the target panel.
/// </summary>
public class UIInfo : MonoBehaviour {
	public GameObject target;
	// Use this for initialization
	protected void Start () {
		useGUILayout = false;
	}
	
	protected void Back () {
		UI.instance.ShowPanel(target);
	}
	
	// Update is called once per frame
	protected void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
			Back();
	}
}
