/*
 * Base for cat motions. A caller sets cat and handler, then calls MotionStart, then MotionUpdate
 * each frame, then MotionStop. MotionStart must come first because it caches the cat's transform
 * and Animation. MotionFinish reports completion by sending OnStopMotion to the handler, except
 * when checkFail is set and the cat's CheckFail returns true.
 */
using UnityEngine;

public class MotionBase : MonoBehaviour
{
	
	[HideInInspector]
	public Cat cat;
	
	public float motionTime;
	public bool isContinious;
	
	public bool checkBounce = true;
	
	public Component handler;
	
	public bool checkFail;
	
	public bool flat;
	
	public bool canJump;
	
	public bool tolarance;
	
	public bool isJump;
	
	protected Transform catTransform;
	
	protected Animation _animation;
	
	// Use this for initialization
	public virtual void MotionStart ()
	{
		catTransform = cat.transform;
		_animation = cat.animation;
	}
	
	// Update is called once per frame
	public virtual void MotionUpdate ()
	{
		if (checkBounce == true)
		{
			cat.CheckBounce();
		}
	}
	
	public virtual void MotionStop()
	{
		CancelInvoke("MotionFinish");
	}
	
	protected Vector3 calculateOffset(Vector3 pos)
	{
		return cat.CalculateOffset(pos);
	}
	
	public virtual void MotionFinish()
	{
		if (checkFail == false || cat.CheckFail() == false)
		{	
			if (handler != null)
			{
				handler.SendMessage("OnStopMotion", this);
			}					
		}
	}
	
	protected void SetPosition(Vector3 pos)
	{
		// Position is applied as a delta. With flat set and the cat in an area, the area's FlatX
		// can reshape the movement first.
		Vector3 newPos = pos - catTransform.position;
		
		if (flat == true && cat.area != null)
		{
			newPos = cat.area.FlatX(newPos);
		}
		
		catTransform.position += newPos;
	}
	
	protected void SetRotation(Quaternion rot)
	{
		// Flat motions leave the cat's rotation untouched.
		if (flat == false)
		{
			catTransform.rotation = rot;	
		}
		
	}
}
