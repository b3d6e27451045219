/*
 * Scores panel. Each Activate requests the app's scores, and the callback replaces the grid rows
 * with one UIScoreItem per entry. Back and Escape return to the back panel, and Achievements opens
 * the achievements panel.
 */
using UnityEngine;
using System.Collections;

public class UIScores : MonoBehaviour {

	public UIScoreItem scoreItemSource;
	public UIGrid	grid;
	public UIAchievements achievements;
	
	public GameObject back;
	// Use this for initialization
	protected void Start () {
		useGUILayout = false;	
	}
	
	protected void Activate() {
		Social.instance.GetAppScores( (System.Collections.Generic.ICollection<Social.ScoreInfo> scores) => {
			UIScoreItem[] items	= grid.GetComponentsInChildren<UIScoreItem>();
			foreach(UIScoreItem item in items)
				DestroyImmediate(item.gameObject);
			
			int i = 0;
			foreach(Social.ScoreInfo info in scores) {
				UIScoreItem item	= ComponentUtils.Clone<UIScoreItem>(scoreItemSource);
				// Zero-padded prefixes (000Item, 001Item, ...) keep name order the same as the
				// order of the scores.
				item.gameObject.name	= string.Format("{0:000}Item", i++);
				item.info			= info;
				item.transform.parent = grid.transform;
				item.transform.localPosition = Vector3.zero;
				item.transform.localScale = Vector3.one;
				item.transform.localRotation = Quaternion.identity;
				item.UpdateItem();
			}
			
			grid.Reposition();
		});
	}
	
	public void Back() {
		UI.instance.ShowPanel(back);
	}
	
	public void Invite() {
		Google.analytics.logButtonEvent("Scores Invite");
		Social.instance.InviteFriends();
	}
	
	public void Scores() {
	
	}
	
	public void Achievements() {
		Google.analytics.logButtonEvent("Scores Achievements");
		// Passes on this panel's own back target, so leaving achievements skips the scores panel.
		achievements.back = back;
		UI.instance.ShowPanel(achievements.gameObject);
	}
	
	// Update is called once per frame
	protected void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
			Back();
	}
}
