using UnityEngine;

public class TextureSlider : MonoBehaviour {

	public Vector2 speed;
	
	Material material;
	Vector2 offset;
	
	// Use this for initialization
	protected void Start () {
		material = renderer.material;
		offset = material.mainTextureOffset;
	}
	
	// Update is called once per frame
	protected void Update () {
		// Speed is per second: (0.1, 0) scrolls a tenth of the texture per second.
		offset += speed * Time.deltaTime;
		material.mainTextureOffset = offset;
	}
}
