/*
 * Builds the other-games list once on Start, one cloned row per entry in App.instance.gameItems.
 * Back and Escape return to the target panel.
 */
using UnityEngine;

public class UIGames : MonoBehaviour {

	public UIGameItem itemSource;
	public UIGrid table;
	public GameObject target;
	protected void Start () {
		useGUILayout = false;	
		
		UpdateItems();
	}
	
	protected void UpdateItems() {
		// Existing rows are destroyed immediately, so Reposition lays out only the new ones.
		UIGameItem[] items	= table.GetComponentsInChildren<UIGameItem>();
		foreach(UIGameItem item in items)
			DestroyImmediate(item.gameObject);
		
		foreach(GameItem info in App.instance.gameItems) {
			UIGameItem item		= ComponentUtils.Clone<UIGameItem>(itemSource);
			item.info			= info;
			item.transform.parent = table.transform;
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;
			item.transform.localRotation = Quaternion.identity;
			item.UpdateItem();
		}
		
		table.Reposition();
	}
	
	protected void Activate() {
		print("GMG Active");
	}
	
	protected void Back() {
		UI.instance.ShowPanel(target);
	}
	
	protected void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
			Back();		
	}
}
