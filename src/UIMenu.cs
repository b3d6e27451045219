/*
 * Main menu screen. Its buttons log an event and then load a level, open another panel with this
 * menu set as its back target, or act on the social session. While the menu is active, a coroutine
 * checks the session every second to decide which social buttons show, and OnDisable stops it.
 * Escape quits the application.
 */
using UnityEngine;
using System.Collections;

public class UIMenu : MonoBehaviour {

	public GameObject comix;
	public UIScores scores;
	public UIStore store;
	public UIButton	social;
	public UIButton facebook;
	public UIButton like;
	public UILabel	moneys;
	public UIInappStore inappStore;
	
	protected void StartGame() {
		Google.analytics.logButtonEvent("Play");
		// GetInt returns 0 for an unset key. On a first launch, or when the tutorial flag is set,
		// this marks the intro as seen, resets the selected cat to the original one and loads
		// Video; later runs load Game.
		if(PlayerPrefs.GetInt("comixPassed") == 0 || 
				Utils.GetBoolPrefs(Consts.Tutorial)) {
			PlayerPrefs.SetInt("comixPassed", 1);
			PlayerPrefs.Save();
			App.instance.selectedCat = App.instance.originalCat;
			UI.instance.LoadLevel("Video");
		}
		else
			UI.instance.LoadLevel("Game");
	}
	
	public void Activate() {
		// The menu runs at 30 frames per second; the game screen's Activate asks for 60.
		Application.targetFrameRate = 30;
		StartCoroutine(checkSocial());
		UI.instance.BannerVisibility = true;
		moneys.text	= App.Moneys.ToString();
		Google.analytics.logPageView("Main");
	}
	
	protected void OnDisable() {
		StopAllCoroutines();	
	}
	
	public void ShowScores() {
		Google.analytics.logButtonEvent("Score");
		scores.back = gameObject;
		UI.instance.ShowPanel(scores.gameObject);
		Google.analytics.logPageView("Main ShowScores");
	}
	
	public void Shop() {
		Google.analytics.logButtonEvent("Main Shop");
		store.back = gameObject;
		UI.instance.ShowPanel(store);
		Google.analytics.logPageView("Main Shop");
	}
	
	public void ConnectToFacebook() {
		Google.analytics.logButtonEvent("FB Connect");
		App.FacebookAutoConnect = true;
		Social.instance.Login();
	}
	
	/// <summary>
	/// Only one of the social and login buttons shows at a time. The like button shows only with a
	/// valid session and no like recorded.
	/// </summary>
	private IEnumerator checkSocial() {
		while(true) {
			social.gameObject.SetActiveRecursively(Social.instance.IsSessionValid());
			facebook.gameObject.SetActiveRecursively(!Social.instance.IsSessionValid());
			like.gameObject.SetActiveRecursively(!Social.IsLiked() && Social.instance.IsSessionValid());
			yield return new WaitForSeconds(1);
		}
	}
	
	public void Like() {
		// Grants 300 coins at once, hides the button and then refreshes the coin label.
		App.Moneys += 300;
		
		Google.analytics.logButtonEvent("Like");
		Social.instance.Like();
		like.gameObject.SetActiveRecursively(false);
		moneys.text	= App.Moneys.ToString();
	}
	
	public void GetMoreCoins() {
		Google.analytics.logButtonEvent("Main GetMoreCoins");
		inappStore.back = gameObject;
		UI.instance.ShowPanel(inappStore);
		Google.analytics.logPageView("Main GetMoreCoins");
	}
	
	private void Back() {
		Application.Quit();
	}
	
	public void ShowLeaderBoard() {
		Swarm.showLeaderBoard();
	}
	
	// Update is called once per frame
	protected void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
			Back();
	}
}
