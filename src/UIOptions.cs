/*
 * Options screen. The checkboxes and the logout button are synced from the current settings on
 * Activate and again after each change, so the controls show the stored values rather than the
 * click alone.
 */
using UnityEngine;

public class UIOptions : MonoBehaviour {

	public UICheckbox effects;
	public UICheckbox music;
	public GameObject comix;
	public UIButton facebookLogout;
	
	public GameObject target;
	
	// Use this for initialization
	protected void Start () {
		useGUILayout = false;	
	}
	
	protected void Activate() {
		updateButtons();
	}
	
	private void updateButtons() {
		music.isChecked		= Music.Enabled;
		effects.isChecked	= Sfx.Enabled;
		facebookLogout.gameObject.SetActiveRecursively(Social.instance.IsSessionValid());
	}
	
	/// <summary>
	/// Applies the new value, then re-reads it so the checkbox matches whatever Sfx.Enabled holds
	/// afterwards.
	/// </summary>
	protected void EffectsChanged(bool check) {
		Google.analytics.logButtonEvent("Options Effects");
		Sfx.Enabled = check;
		updateButtons();
	}
	
	protected void MusicChanged(bool check) {
		Google.analytics.logButtonEvent("Options Music");
		Music.Enabled = check;
		updateButtons();
	}
	
	protected void ShowTutorial() {
		Google.analytics.logButtonEvent("Options Show Tutrial");
		// Clears the tutorialPassed flag before loading the Video level.
		PlayerPrefs.SetInt("tutorialPassed", 0);
		UI.instance.LoadLevel("Video");
	}
	
	protected void RestorePurchase() {
		IABAndroid.restoreTransactions();
	}
	
	/// <summary>
	/// Ends the session and clears App.FacebookAutoConnect, then re-checks the session to update
	/// the logout button.
	/// </summary>
	protected void FacebookLogout() {
		Google.analytics.logButtonEvent("Options Facebook Logout");
		Social.instance.Logout();
		App.FacebookAutoConnect = false;
		updateButtons();	
	}
	
	protected void Back() {
		UI.instance.ShowPanel(target);
	}
	
	// Update is called once per frame
	protected void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
			Back();
	}
}
