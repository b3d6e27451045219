using UnityEngine;

/// <summary>
/// Notification popup holding a title label and a sprite, both filled in by the game HUD.
/// </summary>
public class UINotification : MonoBehaviour {
	public UILabel	title;
	public UISprite	sprite;
	// Use this for initialization
	protected void Start () {
		useGUILayout = false;
	}
}
