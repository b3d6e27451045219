/*
 * On start, adds the power time for its ItemInfo's current level to the parent Cat, then destroys
 * its own game object.
 */
using UnityEngine;

public class SuperPower : MonoBehaviour
{
	
	public AudioClip effect;

	private Cat cat;

	// Use this for initialization
	protected void Start ()
	{
		useGUILayout = false;

		cat = this.GetParentComponent<Cat>();
		cat.AddPowerTime(GetComponent<ItemInfo>().GetTimeForCurrentLevel());
		Destroy(gameObject);
	}


}
