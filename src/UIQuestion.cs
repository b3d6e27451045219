/*
 * Yes/no dialog: either button first returns to the prev panel, then passes the answer to handler,
 * if one is set.
 */
using UnityEngine;

public class UIQuestion : MonoBehaviour {
	
	public System.Action<bool> handler;
	
	public UILabel title;
	public UILabel text;
	
	public GameObject prev;
	
	protected void Awake() {
		useGUILayout = false;
	}
	
	public void Yes () {
		press(true);
	}
	
	public void No() {
		press(false);
	}
	
	private void press(bool res) {
		UI.instance.ShowPanel(prev);
		
		if(handler != null)
			handler(res);
		
	}
}
