/*
 * Facebook prompt panel. Each showing raises the count that UI.Start compares with 5; Connect
 * turns on auto-connect and logs in; both buttons return to main.
 */
using UnityEngine;

public class UIFacebookConnection : MonoBehaviour {
	public UIMenu main;
	
	void Start () {
		useGUILayout = false;
	}
	
	void Activate() {
		App.FacebookInviteCount++;
	}
	
	void Connect() {
        App.FacebookAutoConnect = true;
		Social.instance.Login();
		UI.instance.ShowPanel(main);
	}
	
	void NoThanks() {
		UI.instance.ShowPanel(main);
	}
}
