/*
 * Immutable payload for the "Tutorial" broadcast: a message with the swipe directions to show, or
 * null directions when none.
 */
using UnityEngine;

public class TutorialInfo
{
	public readonly string text;
	public readonly FingerGestures.SwipeDirection[] directions;
	
	public TutorialInfo(string text)
	{
		this.text=text;
		this.directions=null;
	}
	
	/// <summary>
	/// For a single direction C# picks this overload over the params form.
	/// </summary>
	public TutorialInfo(string text, FingerGestures.SwipeDirection direction)
	{
		this.text=text;
		this.directions=new FingerGestures.SwipeDirection[]{direction};
	}
	
	public TutorialInfo(string text, params FingerGestures.SwipeDirection[] directions)
	{
		this.text=text;
		this.directions=directions;
	}
}
