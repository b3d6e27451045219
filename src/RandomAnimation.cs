/*
 * Starts the object's default clip at a random point each time it is enabled.
 */
using UnityEngine;

public class RandomAnimation : MonoBehaviour {
	
	void OnEnable()
	{
		AnimationClip clip = animation.clip;
		AnimationState state = animation[clip.name];
		animation.Play();
		print(state);
		state.normalizedTime = Random.value;
	}
}
