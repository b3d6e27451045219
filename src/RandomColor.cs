/*
 * Tints the object's material with one of five fixed colours chosen at random on start; objects
 * without a renderer are left unchanged.
 */
using UnityEngine;

public class RandomColor : MonoBehaviour {
	
	static private readonly Color[] colors=new Color[]{new Color(0.5f,0.25f,0.25f,1), new Color(0.5f,0.5f,0.7f,1), new Color(107/255f,81/255f,42/255f,1), new Color(0.25f,0.25f,0.5f,1), new Color(0.3f,0.3f,0.3f,1) };
		
	// Use this for initialization
	protected void Start () {
		var rend=renderer;
		if(rend)
		{
			rend.material.color=ArrayUtils.RandomItem(colors);
		}

	}
}
