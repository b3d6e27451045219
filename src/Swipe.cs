/*
 * Recognises swipes from touches, with the left mouse button standing in as finger 0. Update feeds
 * each input into processTouch, which records a Finger with its start point when a touch begins.
 * Moves and releases test the stroke against a length and angle limit. A recognised swipe sends
 * OnSwipe to this object and broadcasts "Swipe", then frees the slot so the stroke reports once.
 * Check lets other code test strokes still in progress against a lower bar.
 */
using UnityEngine;

public class Swipe : MonoBehaviour {
	
	public FingerGestures.SwipeDirection preferedDirection;

	/// <summary>
	/// The slot index is the touch fingerId, and the mouse shares slot 0 with the first touch.
	/// </summary>
	readonly private Finger[] fingers=new Finger[21];

	// Use this for initialization
	protected void Start () {
		useGUILayout=false;
	}
	
	public void Reset()
	{
		for (int i = 0; i < fingers.Length; i++)
		{
			fingers[i]=null;
		};		
	}
	
	/// <summary>
	/// Reports any tracked finger whose stroke is over 3 pixels long and within 30° of dir, then
	/// frees its slot.
	/// </summary>
	public void Check(FingerGestures.SwipeDirection dir)
	{
		for (int i = 0; i < fingers.Length; i++)
		{
			var finger=fingers[i];
			if(finger!=null)
			{
				if(finger.IsDirection(dir, 3, 30))
				{
					gameObject.SendMessage("OnSwipe",dir);
					Messenger<FingerGestures.SwipeDirection>.Invoke("Swipe", dir);
					fingers[i]=null;
				}
			}
		}
	}
	
	/// <summary>
	/// The preferred direction is tried first at that low bar, then any direction at 10 pixels and
	/// 20°.
	/// </summary>
	public void Check()
	{
		Check(preferedDirection);
		
		for (int i = 0; i < fingers.Length; i++)
		{
			var finger=fingers[i];
			if(finger!=null)
			{
				var dir=finger.GetDirection(10, 20);
				if(dir!=FingerGestures.SwipeDirection.None)
				{
					gameObject.SendMessage("OnSwipe",dir);
					Messenger<FingerGestures.SwipeDirection>.Invoke("Swipe", dir);
					fingers[i]=null;
				}
			}
		}
	}
	
    private void processTouch(TouchPhase phase, int id, Vector2 pos)
    {
        switch (phase)
        {
            case TouchPhase.Began:
                // An existing slot is reused, so its start point stays where it was first
                // recorded.
                Finger finger = fingers[id];
                if (finger == null)
                {
                    finger = new Finger(id, pos);
                    fingers[finger.index] = finger;
                }
                finger.Update(pos);
                break;
            case TouchPhase.Ended:
            case TouchPhase.Canceled:
                Finger f = fingers[id];
                if (f != null)
                {
                    f.Update(pos);
                    FingerGestures.SwipeDirection dir = f.GetDirection(10, 20);
                    if (dir != FingerGestures.SwipeDirection.None)
                    {
                        gameObject.SendMessage("OnSwipe", dir);
                        Messenger<FingerGestures.SwipeDirection>.Invoke("Swipe", dir);
                        fingers[f.index] = null;
                    }
                }
                // The slot is freed whether or not the stroke counted as a swipe.
                fingers[id] = null;
                break;
            case TouchPhase.Moved:
                Finger fm = fingers[id];
                if (fm != null)
                {
                    fm.Update(pos);
                    // While moving, a stroke must pass 15 pixels but may be up to 30° off axis; on
                    // release 10 pixels and 20° apply.
                    FingerGestures.SwipeDirection dir = fm.GetDirection(15, 30);
                    if (dir != FingerGestures.SwipeDirection.None)
                    {
                        gameObject.SendMessage("OnSwipe", dir);
                        Messenger<FingerGestures.SwipeDirection>.Invoke("Swipe", dir);
                        fingers[fm.index] = null;
                    }
                }
                break;
        }
    }
	
	// Update is called once per frame
	protected void Update () {
        foreach (Touch touch in Input.touches)
        {
            processTouch(touch.phase, touch.fingerId, touch.position);
        }

        // Because of the else-if chain, the press frame is handled only as Began and the release
        // frame only as Ended.
        if (Input.GetMouseButtonDown(0))
        {
            processTouch(TouchPhase.Began, 0, Input.mousePosition);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            processTouch(TouchPhase.Ended, 0, Input.mousePosition);
        }
        else if (Input.GetMouseButton(0))
        {
            processTouch(TouchPhase.Moved, 0, Input.mousePosition);
        }
	}
	
	private class Finger
	{
		public int index;
		public float start;
		public Vector2 startPosition;
		public Vector2 currentPosition;
		
		public Finger(int index, Vector2 pos)
		{
			this.index=index;
			start=Time.realtimeSinceStartup;
			startPosition=currentPosition=pos;
		}
		
		public void Update(Vector3 pos)
		{
			currentPosition=pos;
		}
		
		public float Len2
		{
			get
			{
				return (currentPosition-startPosition).sqrMagnitude;
			}
		}
		
		public float Len
		{
			get
			{
				return Mathf.Sqrt(Len2);
			}
		}
		
		/// <summary>
		/// Lengths are compared squared. Vector2.Angle is unsigned, 0 to 180, so Right needs an
		/// angle from right below the limit and Left one above 180 minus it. A stroke of (10, 3) is
		/// about 10.4 long and 16.7° from right, so with min 3 and angle 30 it matches Right.
		/// </summary>
		public bool IsDirection(FingerGestures.SwipeDirection dir, float min, float angle)
		{
			var len=currentPosition-startPosition;
			var magnitude=len.sqrMagnitude;
			if(magnitude>min*min)
			{
				if(dir==FingerGestures.SwipeDirection.Right || dir==FingerGestures.SwipeDirection.Left)
				{
					float a=Vector2.Angle(Vector2.right, len);
					if(a<angle && dir==FingerGestures.SwipeDirection.Right)
					{
						return true;
					}
					if(a>180-angle && dir==FingerGestures.SwipeDirection.Left)
					{
						return true;
					}
				}
				if(dir==FingerGestures.SwipeDirection.Up || dir==FingerGestures.SwipeDirection.Down)
				{
					float a=Vector2.Angle(Vector2.up,len);
					if(a<angle && dir==FingerGestures.SwipeDirection.Up)
					{
						return true;
					}
					if(a>180-angle && dir==FingerGestures.SwipeDirection.Down)
					{
						return true;
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Horizontal is tested before vertical. With angle 20, a stroke of (10, 5) is 26.6° from
		/// right and 63.4° from up, so it gives None.
		/// </summary>
		public FingerGestures.SwipeDirection GetDirection(float min, float angle)
		{
			var len=currentPosition-startPosition;
			var magnitude=len.sqrMagnitude;
			if(magnitude>min*min)
			{
				var a=Vector2.Angle(Vector2.right, len);
				if(a<angle)
				{
					return FingerGestures.SwipeDirection.Right;
				}
				if(a>180-angle)
				{
					return FingerGestures.SwipeDirection.Left;
				}
				
				a=Vector2.Angle(Vector2.up,len);
				if(a<angle)
				{
					return FingerGestures.SwipeDirection.Up;
				}
				if(a>180-angle)
				{
					return FingerGestures.SwipeDirection.Down;
				}
			}
			return FingerGestures.SwipeDirection.None;
		}
	}
}
