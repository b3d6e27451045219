using UnityEngine;

public class PrefabCreator : MonoBehaviour {

	public GameObject prefab;

	// Use this for initialization
	protected void Start () {
	}
}
