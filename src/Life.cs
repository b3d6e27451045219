/*
 * On spawn, announces LifeGet so the controller adds a life, plays an effect clip and destroys
 * itself.
 */
using UnityEngine;

public class Life : MonoBehaviour
{
	public AudioClip[] effect;
	
	protected void Start()
	{
		print("GetLife");
		useGUILayout = false;
		Messenger<Life>.Invoke("LifeGet", this);
		SfxQueue.PlayClipAtPoint(effect, transform.position);
		Destroy(gameObject);
	}
}
