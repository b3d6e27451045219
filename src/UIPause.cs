/*
 * Pause screen. Activate stops game time and mutes audio, Continue restores both and shows the
 * game HUD, and Exit asks for confirmation before leaving for the main menu.
 */
using UnityEngine;

public class UIPause : MonoBehaviour {

	public UIGameController	game;
	static System.Action<bool> bz = null;

	public void Activate() {
		Google.analytics.logPageView("Pause");
		
		Time.timeScale		 = 0;
		AudioListener.volume = 0;
	}
	
	protected void Start () {
		useGUILayout = false;
	}
	
	protected void OnEnable() {
		
	}
	
	protected void OnDisable() {
		
	}
	
	protected void Exit() {
		Google.analytics.logButtonEvent("Pause Exit");
		// On yes, shows the full-page banner, loads the main menu and restores the volume. On no,
		// re-applies the paused time scale and the mute.
		UI.instance.Quest(string.Empty, "Do you want to quit the game?", (bool res) => {
			if(res) {
				Google.analytics.logButtonEvent("Pause Exit Yes");
				UI.showFullPageBanner();
				UI.instance.LoadMainMenu(); 
				AudioListener.volume = 1;
			}
			else  {
				Google.analytics.logButtonEvent("Pause Exit No");
				Time.timeScale		 = 0;
				AudioListener.volume = 0;
			}
		});
	}
	
	protected void Continue() {
		AudioListener.volume = 1;
		Time.timeScale		 = 1;
		print(Time.timeScale);
		UI.instance.ShowPanel(game.gameObject);
		Google.analytics.logButtonEvent("Pause Continue");
	}
}
