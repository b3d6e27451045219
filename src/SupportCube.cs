/*
 * Tap particle effect. Start switches off continuous emission. OnTap moves the emitter to the
 * given transform's position and emits a single burst.
 */
using UnityEngine;

public class SupportCube : MonoBehaviour
{
	public ParticleEmitter emitter;
	
	public AudioClip clip;
	
	private Transform emitterTransform;

	// Use this for initialization
	protected void Start ()
	{
		useGUILayout = false;
		
		emitter.emit = false;
		emitterTransform = emitter.transform;
	}
	
	public void OnTap(Transform trans)
	{
		emitterTransform.position = trans.position;
		emitter.Emit();
	}
}
