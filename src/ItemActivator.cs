/*
 * A pickup: Start adds a trigger capsule on the cat-detector layer and attaches the item's icon.
 * When a collider belonging to a Cat enters, the cat receives the item, an optional explosion
 * spawns and the pickup is destroyed.
 */
using UnityEngine;
using System.Collections;

public class ItemActivator : MonoBehaviour
{
	public ItemInfo item;
	public GameObject explosion;
	private Transform _transform;
	private Vector3 origin;
	
	protected void Awake()
	{
		useGUILayout = false;
		_transform = transform;
	}
	
	protected void Start ()
	{
		origin = _transform.position;
		CapsuleCollider collider = gameObject.AddComponent<CapsuleCollider>();
		// The capsule runs along local z, with radius 0.4 and height 1.8.
		collider.direction = 2;
		collider.radius = 0.4f;
		collider.height = 1.8f;
		collider.isTrigger = true;
		
		gameObject.layer = Consts.CatDetectorLayer;
		
		GameObject icon = (GameObject)Instantiate(item.icon);
		icon.transform.parent = _transform;
		icon.transform.localPosition = Vector3.zero;
		icon.transform.localScale = Vector3.one;
		// The icon is put on layer 0 instead of the pickup's detector layer.
		icon.layer = 0;
	}
	
	protected void OnTriggerEnter(Collider collider)
	{
		Cat cat = ComponentUtils.GetParentComponent<Cat>(collider);
		if (cat) {
			cat.ItemActivated(item);
			if (explosion) {
				Instantiate(explosion, transform.position, Quaternion.identity);
			}
			Destroy(gameObject);
		}
	}
	
	private IEnumerator wave()
	{
		float rand = Random.value;
		Transform trans = transform;
		trans.Rotate(Vector3.up * Random.Range(0,360));
		while (true) {
			
			trans.position = origin + 0.15f * Vector3.up * Mathf.Sin(Time.time * 5f + rand);
			trans.Rotate(Vector3.up * Time.deltaTime * 90);
			yield return new WaitForEndOfFrame();
		}
	}
}
