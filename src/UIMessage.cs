/*
 * Message box: Ok returns to the prev panel and then runs handler, if one was set.
 */
using UnityEngine;

public class UIMessage : MonoBehaviour {
	public UILabel title;
	public UILabel text;
	
	public GameObject prev;
	
	public  System.Action handler;
	
	protected void Awake() {
		useGUILayout = false;	
	}
	
	protected void Ok() {
		UI.instance.ShowPanel(prev);
		
		if(handler != null)
			handler();
		
	}
}
