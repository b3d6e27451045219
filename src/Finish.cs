/*
 * Has no behaviour beyond turning off GUI layout handling.
 */
using UnityEngine;

public class Finish : MonoBehaviour
{
	private void Start ()
	{
		useGUILayout = false;
	}
	
	private void Update ()
	{
	}
}
