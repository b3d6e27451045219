/*
 * Button that asks the shared UI to show its target panel when clicked.
 */
using UnityEngine;

public class PanelButton : MonoBehaviour {

	public GameObject target;

	// Use this for initialization
	protected void Start () {
		useGUILayout = false;
	}
	
	protected void OnClick () {
		UI.instance.ShowPanel(target);
	}
}
