/*
 * Keeps a grid of ground tiles around the main camera so the ground seems endless. Start builds
 * landSize by landSize copies of primitive around the camera, each with a random material, height
 * and quarter-turn rotation. It then starts a coroutine that checks one tile per frame. A tile
 * more than half the grid width from the camera on x or z is slid a full grid width to the
 * opposite side and given a new height and material.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Land : MonoBehaviour {

	public Material[] materials;

	public Transform primitive;	

	private Transform cameraTransform;

	public Transform[] houses;

	public float tileSize = 15;
	public float landSize = 6;	

	/// <summary>
	/// This queue is not read.
	/// </summary>
	private Queue<GameObject> pull = new Queue<GameObject>(10); 
	private List<Transform> tiles = new List<Transform>();

	// Use this for initialization
	protected void Start () {
		cameraTransform = Camera.main.transform;
		initialize();

		StartCoroutine(rebuild());
	}
   
	private void initialize()
	{
		Vector3 cameraPosition = cameraTransform.position;
		
		// landSize is a float, so a value such as 6.5 still builds 7 rows (i runs 0 to 6).
		for (int i = 0; i < landSize; i++)
		{
			for (int j = 0; j < landSize; j++)
			{
				Transform tile = (Transform) Instantiate(primitive);
				tiles.Add(tile);	
				
				tile.renderer.material = ArrayUtils.RandomItem(materials);				
				tile.parent = this.transform;
				tile.localScale = Vector3.one;
				// With tileSize 15 and landSize 6, offsets run from +45 down to -30 from the
				// camera on each axis, plus up to 0.1 of random jitter.
				tile.position = new Vector3(cameraPosition.x + tileSize * (0.5f * landSize - i), Random.Range(-3.5f, -1.5f), cameraPosition.z + tileSize * (0.5f * landSize - j)) + Random.onUnitSphere * 0.1f;
				tile.eulerAngles = new Vector3(270f, 0, Random.Range(0, 4) * 90);				
			}
		}
	}

	private IEnumerator rebuild()
	{
		// With the defaults, max is 45 and slide is 90, so a tile 46 units ahead of the camera on
		// x moves to 44 behind it.
		float max = Mathf.Floor(tileSize * landSize * 0.5f);
		float slide = tileSize * landSize;

		int index = 0;
		while (true)
		{
			// Wrapping here visits tiles round-robin, one per frame; with 36 tiles each is
			// rechecked every 36 frames.
			if (index == tiles.Count)
			{
				index = 0;
			}
			
			Vector3 org = cameraTransform.position;	
			Transform tile = tiles[index]; 

			Vector3 pos = tile.position;

			bool needUpdate = false;
			if (pos.x - org.x > max)
			{
				pos.x -= slide;
				needUpdate = true;
			}
			else
			{
				if (pos.x - org.x < -max)
				{
					pos.x += slide;
					needUpdate = true;
				}
			}

			if (pos.z - org.z > max)
			{
				pos.z -= slide;
				needUpdate = true;
			}
			else
			{
				if (pos.z - org.z < -max)
				{
					pos.z += slide;
					needUpdate = true;
				}
			}			
			
			if (needUpdate == true)
			{		
				pos.y = Random.Range(-3.5f, -1.5f);

				tile.renderer.material = ArrayUtils.RandomItem(materials);
				tile.position = pos;
			}
	
			yield return new WaitForEndOfFrame();
			
			++index;
		}	
	}	
}
