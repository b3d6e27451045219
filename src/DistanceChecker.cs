/*
 * Completes its achievement the first time the controller's Distance is strictly greater than the
 * achievement count. After that the checker removes itself, so no further distance events reach
 * it.
 */
using UnityEngine;

[RequireComponent(typeof(Achivement))]
public class DistanceChecker : MonoBehaviour
{
	private float count;

	protected void Awake(){
		useGUILayout = false;
		count = GetComponent<Achivement>().count;
	}
	
	protected void OnEnable()
	{
		Messenger<Controller>.AddListener("DistanceChanged", distanceChanged);
	}
	
	protected void OnDisable()
	{
		Messenger<Controller>.RemoveListener("DistanceChanged", distanceChanged);
	}

	private void distanceChanged(Controller controller){
		if(controller.Distance > count){
			gameObject.SendMessage("Complete");
			Destroy(this);
		}
	}
	
	/// <summary>
	/// The integer count was converted to float at Awake.
	/// </summary>
	public float distance {
		get { return count;}
	}
}
