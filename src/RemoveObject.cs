/*
 * Destroys its own GameObject as soon as Start runs.
 */
using UnityEngine;

public class RemoveObject : MonoBehaviour
{
	void Start ()
	{
		Destroy (gameObject);
	}
}
