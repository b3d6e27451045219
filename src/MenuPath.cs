/*
 * Scrolls copies of source toward -z like a treadmill. Start lays ten copies spaced by length
 * behind this object. Update moves every copy back at 0.5 units per second. It appends a new copy
 * after the last once that one passes local z -1, and destroys the first once it passes local z
 * -30.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuPath : MonoBehaviour {

	public GameObject source;

	public float length = 1;

	private List<Transform> list = new List<Transform>();

	// Use this for initialization
	protected void Start () {

		float z = transform.position.z - length * 10f;
		for (int i = 0; i < 10; i++) {
			createPath(z);
			z += length;
		}
	}

	// Update is called once per frame
	protected void Update () {
		if (list.Count > 0) {
			foreach (Transform item in list) {
				item.position -= Vector3.forward * Time.deltaTime * 0.5f;				
			}
			
			Transform lastItem = list[list.Count - 1];

			if (lastItem.localPosition.z < -1f) {
				// The new piece sits 0.2 short of one length past the last, so neighbouring pieces
				// overlap slightly.
				createPath(lastItem.position.z + length - 0.2f);
			}

			Transform firstItem = list[0];
			
			if (firstItem.localPosition.z < -30f) {
				list.RemoveAt(0);
				Destroy(firstItem.gameObject);
			}
		}
	}

	private void createPath(float z) {
		GameObject goPath = (GameObject)Instantiate(source);
		Transform path = goPath.transform;

		path.parent = transform;
		Vector3 v = transform.position;		

		v.z = z;
		path.position = v;

		list.Add(path);		
	}
}
