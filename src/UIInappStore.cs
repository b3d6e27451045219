/*
 * Runs the coin store screen. Start builds one row per App.instance.inappItems entry under the
 * grid, and UpdateItems refreshes the coin total and each row. The refresh happens on Start, on
 * Activate and on each moneysChanged message while enabled. The points balance is requested on
 * Activate and on every 500th frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIInappStore : MonoBehaviour {
	public UILabel moneysText;
	public UIGrid	grid;
	public UIInappItem inappItemSource;
	public GameObject back;
	
	/// <summary>
	/// Rows created in Start; UpdateItems walks this list rather than the grid's children.
	/// </summary>
	private List<UIInappItem> items = new List<UIInappItem>();
	// Use this for initialization
	protected void Start () {
		useGUILayout = false;
		
		int i = 0;
		foreach(InappItem item in App.instance.inappItems) {
			UIInappItem clone = ComponentUtils.Clone<UIInappItem>(inappItemSource);
			clone.item = item;
			// Zero-padded names (Item000, Item001, ...) keep alphabetical order the same as list
			// order once there are more than ten items.
			clone.gameObject.name = string.Format("Item{0:000}", i++);
			clone.transform.parent = grid.transform;
			clone.transform.localPosition = Vector3.zero;
			clone.transform.localRotation = Quaternion.identity;
			clone.transform.localScale = Vector3.one;
			items.Add(clone);
		}
		
		grid.Reposition();
		UpdateItems();
	}
	
	protected void Activate() {
		TapJoyHandler.getUserPoints();
		
		UpdateItems();
	}
	
	// Update is called once per frame
	protected void Update () {
		// Requests the points balance once every 500 frames instead of every frame.
		if(Time.frameCount % 500 == 0)
			TapJoyHandler.getUserPoints();
		
		if(Input.GetKeyDown(KeyCode.Escape))
			Back();
	}
	
	protected void OnEnable() {
		Messenger.AddListener("moneysChanged", UpdateItems);
	}
	
	protected void OnDisable() {
		
		Messenger.RemoveListener("moneysChanged", UpdateItems);
	}	
	
	public void UpdateItems() {
		moneysText.text = string.Format("{0:#,##0}", App.Moneys);
		foreach(UIInappItem item in items)
			item.UpdateItem(this);
	}
	
	public void Back() {
		UI.instance.ShowPanel(back);
	}
}
