/*
 * Runs a list of child motions one after another as a single motion. MotionStart gives each child
 * the cat, parents it here, makes this object its handler and deactivates it, then starts the
 * first one. When a child finishes it sends OnStopMotion back here, which stops and destroys that
 * child. It then starts the next child, or finishes this motion after the last.
 */
using UnityEngine;

public class ComposeMotion : MotionBase
{
	public MotionBase[] motions;
	
	private int currentIndex;
	
	private MotionBase current;
	
	public override void MotionStart()
	{
		base.MotionStart();

		foreach (MotionBase motion in motions)
		{
			motion.cat = cat;
			motion.transform.parent = transform;
			motion.handler = this;
			
			motion.gameObject.SetActiveRecursively(false);
		}
		
		currentIndex = 0;
		// motions must hold at least one entry, since the first slot is read without a check.
		current = motions[currentIndex];
		current.gameObject.SetActiveRecursively(true);
		current.MotionStart();
	}
	
	// Update is called once per frame
	public override void MotionUpdate()
	{
		if (current != null)
		{
			current.MotionUpdate();
		}
	}
	
	protected void OnStopMotion(MotionBase motion)
	{
		motion.MotionStop();
		Destroy(motion.gameObject);

		if (currentIndex < motions.Length - 1)
		{
			currentIndex++;
			current = motions[currentIndex];
			current.gameObject.SetActiveRecursively(true);
			current.MotionStart();
		}
		else
		{
			MotionFinish();	
		}
	}
	
	public override void MotionStop()
	{
		if (current != null)
		{
			current.MotionStop();
		}
		
		base.MotionStop();
	}
}
