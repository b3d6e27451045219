/*
 * Bobs the object 0.15 units around its start height at a random phase. It spins 90° per second
 * from a random whole-degree heading and runs once per frame forever.
 */
using UnityEngine;
using System.Collections;

public class Wave : MonoBehaviour {
	
	private Vector3 origin;
	
	// Use this for initialization
	protected void Start () {
		origin=transform.position;
		StartCoroutine(wave());
	}
	
	IEnumerator wave()
	{
		float rand=Random.value;
		var trans=transform;
		trans.Rotate(Vector3.up*Random.Range(0,360));
		while(true)
		{
			trans.position=origin+Vector3.up*Mathf.Sin(Time.time*5f+rand)*0.15f;
			trans.Rotate(Vector3.up*Time.deltaTime*90);
			yield return new WaitForEndOfFrame();
		}
	}
	
}
