using UnityEngine;

public class LOD : MonoBehaviour {

	public GameObject[] objects;

	// Use this for initialization
	protected void Start () {
		// Removes only this component at start; the objects array is not read here.
		Destroy(this);
	}
}
