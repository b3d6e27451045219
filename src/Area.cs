/*
 * Defines one track segment that the cat runs through. Each segment links to the segments after it
 * through next, and it gives a trigger box plus helpers that turn world positions into its local
 * frame. On entry it hands itself to the Cat and may show a tutorial hint. On exit it tells the
 * parent Path to advance. It also places bonus pickups along the line to next[0], shaped by two
 * curves, and it drops or detaches side decorations.
 */
using UnityEngine;

public class Area : MonoBehaviour
{
	delegate void Vector3Handler(Vector3 v);

	/// <summary>
	/// EachBonusPos, CreateImprovement and HasTurn use next[0]. GetAreas expects each entry to
	/// carry an Area.
	/// </summary>
	public Transform[] next;
	public Transform jumpPosition;
	
	public string defaultAction = "run";
	
	public Transform[] decorations;
	
	private BoxCollider box;
	private Transform _transform;
	
	public bool extended = false;
	
	[HideInInspector]
	public float distance;
	
	public int maximalDif = int.MaxValue;
	public int minimalDif = 0;

	public int group = 0;
	
	public string tutorialMessage;
	
	
	public bool bonusesRandomX = true;
	public bool hasBonuses;
	
	public AnimationCurve bonusesCurveY;
	public AnimationCurve bonusesCurveX;
	
	public Area prev;
	
	[HideInInspector]
	public bool needLanding = false;
	
	public AudioClip[] sounds;

	/// <summary>
	/// Draws the facing line, the bonus positions at zero offset, and boxes on this segment and its
	/// next segments.
	/// </summary>
	protected void OnDrawGizmos(){
		Gizmos.color = new Color(0, 0, 0, 1);
		Vector3 v = transform.position;
		Gizmos.DrawLine(v, v+transform.forward * 15);
		v.y += 0.25f;
		Gizmos.color = new Color(1, 0, 0, 1);
		Gizmos.DrawLine(v, v+transform.forward * 15);
		
		if(hasBonuses){
			EachBonusPos(0, delegate(Vector3 pos) {
				Gizmos.color = Color.red;
				Gizmos.DrawSphere(pos, 0.1f);
			});
		}
		
		Gizmos.color = new Color(1, 0, 0, 0.5f);
		Gizmos.DrawCube(transform.position, Vector3.one * 1.4f);
		
		Gizmos.color = new Color(1, 0.5f, 0, 0.5f);
		foreach(Transform t in next){
			if(t){
				Gizmos.DrawCube(t.position, Vector3.one * 1.4f);
			}
		}
	}
	
	private void createCollider(){
		box = gameObject.GetComponent<BoxCollider>();
		if(!box)
			box = gameObject.AddComponent<BoxCollider>();
		
		// Only the final center counts. The 1.2 × 4 × 3 box shifted 1 forward covers local z from
		// -0.5 to 2.5.
		box.center = Vector3.zero;
		box.size = new Vector3(1.2f, 4, 3 );
		
		box.center = new Vector3(0, 0, 1f);
		
		box.isTrigger = true;
	}
	
	/// <summary>
	/// The cached _transform is used by most helpers, so they need Awake to have run first.
	/// </summary>
	protected void Awake(){
		needLanding = false;
		_transform = transform;
		
		extended = false;
		
		useGUILayout = false;
	}
	
	public bool isTutorual;
	
	protected void Start(){
		gameObject.isStatic = true;
		gameObject.layer = Consts.AreaLayer; // Area, Char Interaction
		
		createCollider();
		
		checkDecorations();
	}
	
	public Vector3 FlatX(Vector3 dir){
		return VectorUtils.FlatX(_transform, dir);
	}
	
	public void SetX(Transform trans, float x){
		Vector3 pos = _transform.InverseTransformPoint(trans.position);
		// The lerp factor deltaTime × 5 moves the position about 8% of the remaining gap per frame
		// at 60 fps.
		pos.x = Mathf.Lerp(pos.x, x, Time.deltaTime * 5);
		trans.position = _transform.TransformPoint(pos);
	}
	
	public void CreateBonuses(GameObject[] source, GameObject[] rare){
		Transform trans = transform;
		if(hasBonuses){
			// One random lateral offset is shared by every bonus in this segment unless
			// bonusesRandomX is off.
			EachBonusPos(Random.Range(-1f, 1f), delegate(Vector3 pos) {
				GameObject bonus;
				// The value 10 out of 0 to 99 gives a 1-in-100 chance of a rare bonus.
				if(Random.Range(0, 100) == 10){
					bonus = ComponentUtils.Clone(ArrayUtils.RandomItem(rare), pos, Quaternion.identity);
				}else{
					bonus = ComponentUtils.Clone(ArrayUtils.RandomItem(source), pos, Quaternion.identity);
				}
				bonus.transform.parent = trans;
			});
		}
	}
	
	/// <summary>
	/// Places one activator for item halfway along the segment. Its height is forced to 0.8, and it
	/// returns false when the segment has no bonuses.
	/// </summary>
	public bool CreateImprovement(ItemActivator activator, ItemInfo item){
		if(hasBonuses)
		{
			Transform trans = transform;
			Vector3 a = trans.position;
			Vector3 b = next[0].position;
			
			float step = 0.5f;
			
			Vector3 v = Vector3.Lerp(a, b, step);
			v += Vector3.up * (0.2f + bonusesCurveY.Evaluate(step)); // дельфин
			
			float offsetX = Random.Range(-1f, 1f);
			if(!bonusesRandomX)
				offsetX = bonusesCurveX.Evaluate(step);
			// The lateral offset is halved, so it stays within ±0.5.
			v += transform.right * offsetX * 0.5f; // зигзаг
			
			v.y = 0.8f;
			
			ItemActivator newActivator = (ItemActivator) Instantiate(activator, v, Quaternion.identity);
			
			
			newActivator.item = item;
			
			newActivator.transform.parent = _transform;
			newActivator.transform.rotation = _transform.rotation;
			
			return true;
		}
		return false;
	}
	
	private void EachBonusPos(float offsetX, Vector3Handler handler){
		if(hasBonuses)
		{
			Transform trans = transform;
			Vector3 a = trans.position;
			Vector3 b = next[0].position;
			
			// The points are spaced about 0.7 units apart. A 7-unit segment gives step 0.1,
			// starting one step in from a and stopping before b. A zero-length segment gives an
			// infinite step and no points.
			float step = 0.7f / (b - a).magnitude;
			
			float i = step;
			while(i < 1){
				Vector3 v = Vector3.Lerp(a, b, i);
				v += Vector3.up * (0.2f + bonusesCurveY.Evaluate(i)); // дельфин
				if(!bonusesRandomX)
					offsetX = bonusesCurveX.Evaluate(i);
				v += transform.right * offsetX * 0.5f; // зигзаг
				handler(v);
				i += step;
			}
		}
	}
	
	/// <summary>
	/// Only colliders whose parent chain holds a Cat are handled.
	/// </summary>
	protected void OnTriggerEnter(Collider coll){
		Cat cat = ComponentUtils.GetParentComponent<Cat>(coll);
		if(cat != null){
			SfxQueue.PlayClipAtPoint(sounds, cat.transform.position);
			
			cat.SetNewArea(this);
			
			if(isTutorual){
				bool left = GetTurn(-1);
				bool right = GetTurn(1);
				// GetTurn results are tested as Unity objects, so a null turn reads as false.
				if(left && right){
					Messenger<TutorialInfo>.Invoke("Tutorial", new TutorialInfo("Swipe left or right to turn", FingerGestures.SwipeDirection.Left, FingerGestures.SwipeDirection.Right));
				}else if(left){
					Messenger<TutorialInfo>.Invoke("Tutorial", new TutorialInfo("Swipe left to turn left", FingerGestures.SwipeDirection.Left));
				}else if(right){
					Messenger<TutorialInfo>.Invoke("Tutorial", new TutorialInfo("Swipe right to turn right", FingerGestures.SwipeDirection.Right));
				}else if( !string.IsNullOrEmpty(tutorialMessage)){
					Messenger<TutorialInfo>.Invoke("Tutorial", new TutorialInfo(tutorialMessage));
				}
			}
		}
	}
	
	public float GetDistance(Transform target){
		Vector3 pos = _transform.InverseTransformPoint(target.position);
		// Distance is the stored value plus the local z, doubled.
		return (distance + pos.z) * 2;
	}
	
	public Area[] GetAreas(){
		Area[] result = new Area[next.Length];
		for(int i = 0; i < result.Length; ++i){
			result[i] = next[i].GetComponent<Area>();
		}
		return result;
	}
	
	public Area GetAreaRandom(){
		return ArrayUtils.RandomItem(next).GetComponent<Area>();
	}
	
	public Vector3 CalculateOffset(Vector3 pos, float offset){
		Vector3 local = _transform.InverseTransformPoint(pos);
		local.x = offset;
		return _transform.TransformPoint(local);
	}

	public int GetRandomDir(){
		Transform t = ArrayUtils.RandomItem(next);
		Vector3 v = _transform.InverseTransformDirection(t.forward);
		// Local x past ±0.8 counts as a right or left turn. Anything else returns 0.
		if(v.x > 0.8f)
			return 1;
		if(v.x < -0.8f)
			return -1;
		return 0;
	}
	
	public Vector3 forward {
		get { return _transform.forward; }
	}
	
	protected void OnTriggerExit(Collider coll){
		// Any collider leaving makes the parent Path advance past this segment.
		Path path = ComponentUtils.GetParentComponent<Path>(this);
		if(path){
			path.Next(this);
		}
	}
	
	public void DetuchDecorations(){
		foreach(Transform t in decorations){
			if(t){
				// Decorations are unparented to outlive this segment and get UnvisibleDestroy. The
				// array is then nulled, so this must run at most once.
				t.gameObject.AddComponent<UnvisibleDestroy>();
				t.parent = null;
			}
		}
		decorations = null;
	}
		
	public bool HasTurn(){
		if(next.Length > 0)
			return Vector3.Angle(transform.forward, next[0].forward) > 60;
		return false;
	}
	
	public Transform GetTurn(int x){
		foreach(Transform t in next) {
			Vector3 v = _transform.InverseTransformDirection(t.forward);
			// Requires |x| > 0.9, which is nearly perpendicular. Because Mathf.Sign(0) is 1, an x
			// of 0 is checked on the right.
			if( Mathf.Sign(x) == Mathf.Sign(v.x) && Mathf.Abs(v.x) > 0.9f) {
				return t;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Destroys decorations on the same local side as the main camera and keeps those on the far
	/// side. Entries that are already null are skipped.
	/// </summary>
	private void checkDecorations(){
		Vector3 v = _transform.InverseTransformPoint(Camera.main.transform.position);		
		float sign = Mathf.Sign(v.x);
		foreach(Transform t in decorations){
			if(t){
				if(Mathf.Sign(t.localPosition.x) == sign)
					Destroy(t.gameObject);
			}
		}
	}
}
