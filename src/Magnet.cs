/*
 * On spawn, gives the parent cat magnet time for its ItemInfo level, then destroys itself.
 */
using UnityEngine;

public class Magnet : MonoBehaviour
{
	private Cat cat;
	
	protected void Start ()
	{
		useGUILayout = false;
		cat = ComponentUtils.GetParentComponent<Cat>(this);
		cat.AddMagnetTime(GetComponent<ItemInfo>().GetTimeForCurrentLevel());
		Destroy(gameObject);
	}
}
