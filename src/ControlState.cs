/*
 * Base input state whose ProcessInput receives the cat; the nested NullState, DefaultState and
 * TurnState subclasses all leave it empty.
 */
using UnityEngine;

public class ControlState
{
	
	public virtual void ProcessInput(Cat cat)
	{
		
	}
	
	public class NullState : ControlState
	{
		
	}
	
	public class DefaultState : ControlState
	{
		public override void ProcessInput(Cat cat)
		{
		}
	}		
	
	public class TurnState : ControlState
	{
		public override void ProcessInput(Cat cat)
		{
		}
	}	
}
