/*
 * Puts a random material into slot 1 and sways the tree with sine and cosine tilts of 8° and a
 * 0.1-unit bob. A random seed shifts the phase so trees move out of step.
 */
using UnityEngine;

public class Tree : MonoBehaviour {
	
	private Transform _transform;
	public Material[] materials;
	private Vector3 org;
	private float seed;
	
	// Use this for initialization
	protected void Awake () {
		useGUILayout=false;
		_transform=transform;
		org=_transform.localPosition;
		seed=Random.value;
	}
		
	// Use this for initialization
	protected void Start () {
		// sharedMaterials returns an array that must be assigned back; slot 1 requires at least
		// two materials.
		var mts=renderer.sharedMaterials;
		mts[1]=ArrayUtils.RandomItem(materials);
		renderer.sharedMaterials=mts;
	}
	
	protected void Update ()
	{
		var  time=Time.time+seed;
		_transform.localEulerAngles = new Vector3(-90f, Mathf.Sin(time*2f)*8, Mathf.Cos(time*1.1f)*8);
		// Resetting to the original spot each frame keeps the bob from adding up.
		_transform.localPosition = org;
		_transform.position += new Vector3(0, Mathf.Sin(time*1.33f)*0.1f, 0);
	}
}
