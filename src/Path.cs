/*
 * Builds an endless track out of Area pieces. Start collects the candidate prefabs, either the
 * predefined array or every Area under Resources "Path". updateAreas runs once at start and then
 * every five seconds; it sorts the candidates allowed at the current difficulty into turn and
 * straight pools. A tutorial or start piece is spawned under this object and built ahead. Next
 * moves current forward, raises difficulty and sinks the track behind. Extend(Area) swaps each
 * placeholder in an area's next array for a new piece that rises into place, then adds bonuses.
 */
using UnityEngine;
using System.Collections;

public class Path : MonoBehaviour
{
	public Area tutorialArea;
	public Area startArea;
	public Area landingArea;
	public GameObject[] bonuses;
	public GameObject[] rareBonuses;
	public ItemActivator activator;
	public ItemInfo[] items;
	
	readonly private System.Collections.Generic.List<Area> areas=new System.Collections.Generic.List<Area>();
	readonly private System.Collections.Generic.List<Area> directs=new System.Collections.Generic.List<Area>();
	readonly private System.Collections.Generic.List<Area> turns=new System.Collections.Generic.List<Area>();
	
	public Area current;
	
	private Transform _transform;
	private float nextImprovementDistance;
	private int currentDifficult;
	
	public Area[] predefined;
	
	// Use this for initialization
	protected void Awake()
	{
		_transform=transform;
		useGUILayout=false;
	}
	
	// Use this for initialization
	protected void Start()
	{
		
		if(predefined!=null && predefined.Length>0)
		{
			foreach(Area area in predefined)
			{
				areas.Add(area);
			}
		}
		else
		{
			var objs=Resources.LoadAll("Path", typeof(Area));
			foreach(Area area in objs)
			{
				areas.Add(area);
			}
		}
		updateAreas();
		// A missing tutorialPassed key reads as 0, so a first run starts on the tutorial piece.
		if(PlayerPrefs.GetInt("tutorialPassed")==0 || Utils.GetBoolPrefs(Consts.Tutorial))
		{
			current=(Area)Instantiate(tutorialArea, _transform.position, transform.rotation);
		}
		else
		{
			current=(Area)Instantiate(startArea, _transform.position, transform.rotation);
		}
		current.transform.parent=_transform;
        Extend(current, 2);
		
		InvokeRepeating("updateAreas", 5f, 5f);
	}
	
	void updateAreas()
	{
		turns.Clear();
		directs.Clear();
		foreach(Area area in areas)
		{
			// Both bounds are inclusive: an area with range 0 to 2 is a candidate while difficulty
			// is 0, 1 or 2.
			if(area.minimalDif<=currentDifficult && currentDifficult <= area.maximalDif)
			{
                if (area.HasTurn())
                {
                    turns.Add(area);
                }
                else
                {
                    directs.Add(area);
                }
			}
		}
	}
	
	public void Next(Area next)
	{
		// Difficulty is distance divided by 30 and rounded, and it never drops; reaching an area
		// at distance 95 gives 3.
		currentDifficult=Mathf.Max(currentDifficult,Mathf.RoundToInt(next.distance/30f));
		
		var prev=current;
		current=next;
		Extend(current, 2);
		if(prev && prev.prev)
		{
			DestroyArea(prev.prev);
		}
	}
	
	/// <summary>
	/// Depth counts turns, not pieces. A straight child keeps the same depth, so building goes on
	/// until two turns lie ahead.
	/// </summary>
	void Extend (Area root, int deep)
	{
		if(deep==0)
		{
			return;
		}
		Extend(root);
		
		foreach(var area in root.GetAreas())
		{
			if(area.HasTurn())
			{
				Extend(area, deep-1);
			}
			else
			{
				Extend(area, deep);
			}
		}
	}
	
	/// <summary>
	/// Sinks next.prev and every area reached from it through GetAreas, except next and its own
	/// branch, then unlinks next; Next passes the area two steps back.
	/// </summary>
	void DestroyArea(Area next)
	{
		if(next && next.prev)
		{
			DestroyArea(next.prev, next);
			next.prev=null;
		}
	}
	
	void DestroyArea(Area root, Area except)
	{
		if(root && root != except)
		{
			foreach(var area in root.GetAreas())
			{
				DestroyArea(area, except);
			}
	
			StartCoroutine(disappearArea(root));
		}
	}
	
	IEnumerator disappearArea(Area area)
	{
		// Colliders are removed at once, then the piece sinks 15 units per second for 2 seconds,
		// 30 units in all, before it is destroyed.
		float time=2f;
		foreach(var coll in area.GetComponentsInChildren<Collider>())
		{
			Destroy(coll);
		}
		var trans=area.transform;
		// The trans check ends the loop early if the object is destroyed elsewhere in the
		// meantime.
		while(trans && time>0)
		{
			time-=Time.deltaTime;
			trans.position-=15f*Vector3.up*Time.deltaTime;
			yield return 0;
		}
		Destroy(area.gameObject);
	}

	public void Extend (Area area)
	{
		// Areas with no exits or already extended are left alone, so repeated calls on the same
		// area return early.
		if(area.next==null || area.next.Length==0)
		{
			return;
		}
		if(area.extended)
		{
			return;
		}
        for (int i = 0; i < area.next.Length; i++)
		{
			var next=area.next[i];
			var prefab=ArrayUtils.RandomItem(turns);
			if(area.needLanding)
			{
				prefab=landingArea;
			}
			else if(area.HasTurn() || Random.value > 0.65f + currentDifficult * 0.5f)
			{
				prefab=ArrayUtils.RandomItem(directs);
			}
			var created=next.GetComponent<Area>();
			// An exit that already carries an Area is kept; only its distance is refreshed before
			// it is extended.
			if(created)
			{
				created.distance=area.distance+(created.transform.position-area.transform.position).magnitude;
				Extend(created);
			}
			else
			{
				var position=next.position;
				// The placeholder's height is dropped so the new piece sits at y=0. The
				// placeholder is then replaced in next and destroyed.
				position.y=0;
				created=(Area)Instantiate(prefab,position,next.rotation);
				created.distance=area.distance+(created.transform.position-area.transform.position).magnitude;
				area.next[i]=created.transform;
				Destroy(next.gameObject);
			
				StartCoroutine(appears(created, 0.5f));
			}
			created.prev=area;
			area.next[i].parent=_transform;
		}
		
		CreateBonuses(area);
		createImprovement(area);
		area.extended=true;
	}
	
	public void NeedLanding()
	{
		foreach(var area in GetComponentsInChildren<Area>())
		{
			area.needLanding=true;
		}
	}
	
	public void CancelLanding()
	{
		foreach(var area in GetComponentsInChildren<Area>())
		{
			area.needLanding=false;
		}
		
		// Cancelling also strips the "Landing" MessageArea components.
		foreach(var message in GetComponentsInChildren<MessageArea>())
		{
			if(message.message=="Landing")
			{
				Destroy(message);
			}
		}
	}
	
	IEnumerator appears(Area area, float duration)
	{
		var trans=area.transform;
		// Colliders stay off while the piece rises from 5 units below its spot; with duration 0.5
		// it climbs 10 units per second.
		yield return new WaitForEndOfFrame();
		var colls=area.GetComponentsInChildren<Collider>();
		foreach(var coll in colls)
		{
			coll.enabled=false;
		}
		var finish=trans.position;
		var start=finish-Vector3.up*5f;
		trans.position=start;
		var time=0f;
		while(time<duration)
		{
			time+=Time.deltaTime;
			trans.position=Vector3.Lerp(start,finish,time/duration);
			yield return new WaitForEndOfFrame();
		}
		trans.position=finish;
		foreach(var coll in colls)
		{
			coll.enabled=true;
		}
	}
	
	void CreateBonuses(Area area)
	{
		area.CreateBonuses(bonuses, rareBonuses);
	}
	
	void createImprovement(Area area)
	{
		// Only straight pieces with bonuses past the threshold qualify. The threshold moves up by
		// 110 only when CreateImprovement returns true, so a failed try is retried on the next
		// piece.
		if(!area.HasTurn() && area.hasBonuses && area.distance>nextImprovementDistance)
		{
			if(area.CreateImprovement(activator, ArrayUtils.RandomItem(items)))
			{
				nextImprovementDistance+=110;
			}
		}
	}
}
