/*
 * Fades and slides a spawned hint over duration seconds, then destroys it. Start gives each child
 * renderer its own material and sets its alpha to the curve's value at 0. Update then moves time
 * from 0 to duration, taking alpha from the curve and moving the world position between the two
 * offsets.
 */
using UnityEngine;

public class UIHint : MonoBehaviour {
	public	 float duration = 1.0f;
	public	 AnimationCurve alpha;
	public	 Vector3 startOffset;
	public	 Vector3 finishOffset;
	private Transform _transform;
	private float time;
	private Material[] materials;
	private Color[] colors;
	private Vector3 startPos;
	private Vector3	delta;
	
	// Use this for initialization
	protected void Awake () {
		useGUILayout = false;
		_transform = transform;
	}
	
	protected void Start() {
		Renderer[] renders = GetComponentsInChildren<Renderer>();
		materials = new Material[renders.Length];
		colors	= new Color[renders.Length];
		for(int i = 0; i < renders.Length; ++i) {
			materials[i]	= renders[i].material;
			colors[i]		= materials[i].color;
			colors[i].a		= alpha.Evaluate(0);
			materials[i].color	= colors[i];
		}
		
		startPos = _transform.position;
	}
	
	// Update is called once per frame
	protected void Update () {
		// Uses the time from before this frame's step. With duration 1 and time 0.5, alpha is the
		// curve at 0.5 and the position is halfway between the offsets.
		float t = time / duration;
		for(int i = 0; i < colors.Length; ++i) {
			colors[i].a		= alpha.Evaluate(t);
			materials[i].color	= colors[i];
		}
		_transform.position	= startPos + Vector3.Lerp(startOffset, finishOffset, t);
		time += Time.deltaTime;
		if(time > duration)
			Destroy(gameObject);
	}
}
