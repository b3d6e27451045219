/*
 * On spawn, gives the parent cat shield time for its ItemInfo level, plays an effect clip and
 * destroys itself.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{
	public AudioClip[] effect;
	Cat cat;
	
	protected void Start ()
	{
		useGUILayout = false;
		cat = ComponentUtils.GetParentComponent<Cat>(this);
		cat.AddShieldTime(GetComponent<ItemInfo>().GetTimeForCurrentLevel());
		SfxQueue.PlayClipAtPoint(effect, transform.position);
		Destroy(gameObject);
	}
}
