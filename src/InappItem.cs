/*
 * Data for one in-app purchase; uid receives a new GUID each time the component is constructed.
 */
using UnityEngine;
using System;

public class InappItem : MonoBehaviour
{
	public string itemName;
	public float price;
	public int count;
	public string info;
	
	public string uid = Guid.NewGuid().ToString();
	
	protected void Start ()
	{
		useGUILayout = false;
	}
}
