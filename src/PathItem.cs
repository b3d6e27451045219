/*
 * Adds a child "area" object on the area layer at the item's origin, with a 1 by 4 by 1 box
 * collider and an Area component.
 */
using UnityEngine;

public class PathItem : MonoBehaviour {
	
	public Transform[] ends;
	
	Area area;

	// Use this for initialization
	void Start () {
		useGUILayout=false;
		createArea();
	}
	
	
	void createArea()
	{
		var go=new GameObject("area");
		go.layer=Consts.AreaLayer;
		var t=go.transform;
		t.parent=transform;
		t.localPosition=Vector3.zero;
		t.localRotation=Quaternion.identity;
		var boxColl=go.AddComponent<BoxCollider>();
		boxColl.center=Vector3.zero;
		boxColl.size=new Vector3(1,4,1);
		area=go.AddComponent<Area>();
	}
		
}
