using UnityEngine;

public class UnvisibleDestroy : MonoBehaviour {

	Transform _transform;

	protected void Awake() {
		_transform = transform;
	}

	// Use this for initialization
	protected void Start () {

		Destroy (gameObject.GetComponent<Tree>());
		Destroy (gameObject.animation);
		
		// Destroy this object at once if it is not visible, otherwise after 20 seconds.
		if(!renderer){
			// Without a renderer, OnBecameInvisible never fires, so the object is destroyed now.
			Destroy(gameObject);
		}else if(!renderer.isVisible){
			Destroy(gameObject);
		}else{
			Destroy(gameObject, 20);
		}
	}
	
	protected void OnBecameInvisible() {
		Destroy(gameObject);
	}
	
	void desappear(){
		
	}
	
	// Update is called once per frame
	protected void Update () {
		// Falls 5 units per second until destroyed.
		_transform.position+=Vector3.down * 5 * Time.deltaTime;	
	}
}
