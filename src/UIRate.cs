/*
 * Rating prompt with three choices. Each logs its button and returns to the main menu; rating also
 * opens the store page, and ask-me-later resets App.LaunchCount to 0.
 */
using UnityEngine;

public class UIRate : MonoBehaviour {
	public UIMenu main;

	// Use this for initialization
	void Start () {
		useGUILayout = false;	
	}
	
	void RateNow() {
		Google.analytics.logButtonEvent("Rate Now");
		string url = string.Format("market://details?id={0}", "com.example.thecatch");
		Application.OpenURL(url);
		UI.instance.ShowPanel(main);
	}
	
	void AskMeLater() {
		Google.analytics.logButtonEvent("Rate Ask Me Later");
		App.LaunchCount = 0;
		UI.instance.ShowPanel(main);
	}
	
	void NoThanks() {
		Google.analytics.logButtonEvent("Rate No Thanks");
		UI.instance.ShowPanel(main);
	}
}
