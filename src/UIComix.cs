/*
 * Comic panel: passes null to Music.PlayMusic on Activate, and Skip loads the Game scene.
 */
using UnityEngine;

public class UIComix : MonoBehaviour {
	
	protected void Start () {
		useGUILayout = false;
	}

	
	protected void Activate() {
		Music.PlayMusic(null);
	}

	public void Skip() {
		UI.instance.LoadLevel("Game");
	}
}
