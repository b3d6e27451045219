/*
 * One leaderboard row, filled by UpdateItem from its ScoreInfo.
 */
using UnityEngine;

public class UIScoreItem : MonoBehaviour {
	public Social.ScoreInfo info;
	public UITexture	avatar;
	public UILabel		name;
	public UILabel		score;
	public UILabel		position;
	
	// Use this for initialization
	protected void Start () {
		useGUILayout = false;	
	}
	
	public void UpdateItem() {
		// Position is zero-based, so 0 shows as 1.
		position.text	= string.Format("{0}.", info.position + 1);
		name.text		= info.userName;
		score.text		= string.Format("{0:#,##0}", info.score);
		// The avatar arrives through a callback; the material is cloned so each row shows its own
		// picture.
		Social.instance.GetAvatar(info.userID, (Texture tex) => {
			Material mat	= ComponentUtils.Clone<Material>(avatar.material);
			mat.mainTexture	= tex;
			avatar.material	= mat;
		});
	}
}
