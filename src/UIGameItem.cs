/*
 * Fills one row of the other-games list from its GameItem. On GoTo it logs the tap and opens the
 * item's URL.
 */
using UnityEngine;

public class UIGameItem : MonoBehaviour {
	public GameItem info;
	public UILabel	title;
	public UILabel	description;
	public UITexture icon;
	protected void Start () {
		useGUILayout = false;		
	}
	
	public void UpdateItem() {
		title.text	= info.title;
		description.text = info.description;
		
		// Clones the material so the new texture changes only this row's icon and not others that
		// share the template material.
		Material mat	= ComponentUtils.Clone<Material>(icon.material);
		mat.mainTexture	= info.icon;
		icon.material	= mat;
	}
	
	protected void GoTo() {
		Google.analytics.logButtonEvent("GMG " + info.title);
		Application.OpenURL(info.url);
	}
}
