/*
 * On start, opens the Comix panel, then destroys its own GameObject.
 */
using UnityEngine;

public class UIVideoScene : MonoBehaviour
{
	void Start ()
	{
		UI.instance.ShowPanel ("Comix");
		Destroy(gameObject);
	}
}
