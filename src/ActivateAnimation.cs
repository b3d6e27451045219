/*
 * Cross-fades to clipName over 0.3 seconds when sent Activate.
 */
using UnityEngine;

public class ActivateAnimation : MonoBehaviour
{
	public string clipName;
	
	private void Start(){
		useGUILayout = false;
	}
	
	private void Activate(){
		animation.CrossFade(clipName, 0.3f);
	}
}
