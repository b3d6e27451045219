/*
 * Destroys its game object as soon as no camera renders it.
 */
using UnityEngine;

public class DestroyIfUnvisible : MonoBehaviour {

	public float distance;

	// Use this for initialization
	protected void Start () {
	
	}

	protected void OnBecameInvisible() {
		Destroy (gameObject);
	}
}
