/*
 * Main scene backdrop. It starts the music and shows a clone of the selected cat's icon under
 * holder, and swaps that clone whenever a SelectedCatChanged message arrives while it is enabled.
 */
using UnityEngine;

public class UISceneMain : MonoBehaviour {
	public AudioClip music;
	public Transform	holder;
	
	private Transform cat;
	
	// Use this for initialization
	protected void Start () {
		useGUILayout = false;
		
		Music.PlayMusic(music);
		cat	= ComponentUtils.Clone<Transform>(App.instance.selectedCat.icon, holder);
		// Puts every part of the clone, the root included, on layer 0, Unity's Default layer.
		foreach(Transform child in cat.GetComponentsInChildren<Transform>())
			child.gameObject.layer	= 0;
	}
	
	protected void OnEnable() {
		Messenger<CatItem>.AddListener("SelectedCatChanged", selectedCatChanged);
	}

	protected void OnDisable() {
		Messenger<CatItem>.RemoveListener("SelectedCatChanged", selectedCatChanged);
	}
	
	private void selectedCatChanged(CatItem selectedCat) {
		print("selected cat changed");
		Destroy(cat.gameObject);
		
		
		cat	= ComponentUtils.Clone<Transform>(selectedCat.icon, holder);
		foreach(Transform child in cat.GetComponentsInChildren<Transform>())
			child.gameObject.layer	= 0;
	}
}
