/*
 * Runs one play session: spawns the selected cat and a crow, keeps the camera following the cat,
 * and counts lives, bonus points and completed achievements. It listens on Messenger from OnEnable
 * to OnDisable, and cat events drive the flow: CatFail either respawns through newLife or ends
 * through failGame, and CatFinish ends through finishGame. Camera work happens in LateUpdate
 * through the lateUpdate delegate, which initialize and newLife set to followCat and catFail
 * clears. Both endings credit Coins to App.Moneys before broadcasting ControllerFinish or
 * ControllerFail.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Controller : MonoBehaviour
{
	public Crow crowSource;
	public Transform respawn;
	public float offset;
	public bool test;
	public Path path;
	public Cat cat;
	public Transform cameraTransform;
	private Transform catTransform;
	private Action lateUpdate;
	public AudioClip music;
	public AudioClip failMusic;
	public AudioClip finishClip;
	public ItemInfo lifeItem;
	private int maxLifeCount;
	public int lifeCount;
	public GameObject lifeEffect;
	private float distance;
	private int points;
	private bool finished;
	/// <summary>
	/// Achievements completed in this run; the moneys value of each one is added in Coins.
	/// </summary>
	public List<Achivement> completed = new List<Achivement>();
	private List<Achivement> current = new List<Achivement>();
	
	public float Distance {
		get {
			return distance;
		}
		set {
			// Every assignment broadcasts DistanceChanged with this controller, even when the
			// value is unchanged.
			distance = value;
			Messenger<Controller>.Invoke("DistanceChanged", this);
		}
	}
	
	public float DurationMultiplier {
		get {
			// Stays 0.8 up to distance 200, then drops 0.00015 per unit; at distance 1200 it is
			// 0.65, and it bottoms out at 0.5 from distance 2200.
			float val = Mathf.Max(0, distance - 200);
			return Mathf.Max(0.5f, 0.8f - val * 0.00015f);
		}
	}
	
	public int Points {
		get {
			return points;
		}
	}
	
	public int Coins {
		get {
			int comp = 0;
			foreach (Achivement ach in completed) {
				comp += ach.moneys;
			}
			// E.g. achievements worth 20, distance 350 and 40 points give 20 + round(35 + 4) = 59.
			return comp + Mathf.RoundToInt(Distance * 0.1f + Points * 0.1f);
		}
	}
	
	protected void Start ()
	{
		useGUILayout = false;
		StartCoroutine(initialize());
		// The life upgrade level sets the starting lives: level 0 gives one life, level 1 gives
		// two.
		maxLifeCount = lifeItem.Level + 1;
		lifeCount = maxLifeCount;
		Music.PlayMusic(music);
	}
	
	protected void OnEnable()
	{
		Messenger<Cat>.AddListener("CatFail", catFail);
		Messenger<Cat>.AddListener("CatFinish", catFinish);
		Messenger<Cat>.AddListener("CatHitch", catHitch);
		Messenger<Achivement>.AddListener("AchivementCompleted", achivementCompleted);
		Messenger<float>.AddListener("Shake", startShake);
		Messenger<Life>.AddListener("LifeGet", lifeGet);
		Messenger<Bonus>.AddListener("BonusTake", bonusTake);
	}
	
	protected void OnDisable()
	{
		Messenger<Cat>.RemoveListener("CatFinish", catFinish);
		Messenger<Cat>.RemoveListener("CatHitch", catHitch);
		Messenger<Cat>.RemoveListener("CatFail", catFail);
		Messenger<Achivement>.RemoveListener("AchivementCompleted", achivementCompleted);
		Messenger<float>.RemoveListener("Shake", startShake);
		Messenger<Life>.RemoveListener("LifeGet", lifeGet);
		Messenger<Bonus>.RemoveListener("BonusTake", bonusTake);
	}
	
	private IEnumerator initialize()
	{
		cat = createCat(respawn);
		cat.controller = this;
		catTransform = cat.transform;
		// GameStart goes out once the cat exists, and only then does the camera start following
		// it.
		Messenger.Invoke("GameStart");
		lateUpdate = followCat;
		
		// Each achievement not yet completed is cloned as a static child of this controller;
		// without App.instance no achievements are tracked.
		if (App.instance) {
			foreach (Achivement ach in App.instance.achivements) {
				if (!ach.Completed) {
					Achivement achive = (Achivement)Instantiate(ach);
					achive.transform.parent = transform;
					achive.gameObject.isStatic = true;
				}
			}
		}
		createCrow(cat);
		
		// Yielding one frame delays the first LifeCountChanged until the frame after spawning.
		yield return 0;
		Messenger<Controller>.Invoke("LifeCountChanged", this);
	}
	
	private Cat createCat(Transform point)
	{
		return ComponentUtils.Clone<Cat>(App.instance.selectedCat.cat, point.position, point.rotation);
	}
	
	private void bonusTake(Bonus bonus)
	{
		points += bonus.points;
		Messenger<Controller>.Invoke("PointsChanged", this);
	}
	
	public Crow createCrow(Cat cat)
	{
		Crow crow = (Crow)Instantiate(crowSource);
		crow.target = cat.transform;
		Transform camTrans = Camera.main.transform;
		Vector3 origin = camTrans.position - camTrans.forward * 3;
		origin.y = 2f;
		crow.transform.position = origin;
		return crow;
	}
	
	/// <summary>
	/// Every hitch spawns one more crow aimed at the cat, placed 3 units behind the camera at
	/// height 2 as in createCrow.
	/// </summary>
	private void catHitch(Cat cat)
	{
		Crow crow = (Crow)Instantiate(crowSource);
		crow.target = cat.transform;
		Transform camTrans = Camera.main.transform;
		Vector3 origin = camTrans.position - camTrans.forward * 3;
		origin.y = 2f;
		crow.transform.position = origin;
	}
	
	private void catFail(Cat oldCat)
	{
		print("Cat fail");
		// Clearing lateUpdate freezes the camera so it stops following the failing cat.
		lateUpdate = null;
		lifeCount--;
		Messenger<Controller>.Invoke("LifeCountChanged", this);
		// E.g. with 2 lives, the first fail leaves 1 and respawns, and the second leaves 0 and
		// fails the game.
		if (lifeCount > 0) {
			StartCoroutine(newLife(oldCat.gameObject, oldCat.area));
		} else {
			StartCoroutine(failGame());
		}
	}
	
	private void catFinish(Cat oldCat)
	{
		// The finished flag stops a repeated CatFinish from starting a second finish sequence and
		// crediting coins twice.
		if (!finished) {
			finished = true;
			StartCoroutine(finishGame());
			Destroy(oldCat.gameObject, 1f);
		}
	}
	
	private void startShake(float time)
	{
		StartCoroutine(shake(time));
	}
	
	private IEnumerator shake(float duration)
	{
		float time = 0f;
		// Each frame adds a random offset of length 0.1 to the camera; the offsets are not undone
		// here, and followCat or setupCamera moves the camera back later.
		while (time < duration) {
			cameraTransform.position += UnityEngine.Random.onUnitSphere * 0.1f;
			yield return new WaitForEndOfFrame();
			time += Time.deltaTime;
		}
	}
	
	private IEnumerator newLife(GameObject oldCat, Area area)
	{
		// If the cat failed in an area with a turn, the respawn happens in an area picked by
		// GetAreaRandom instead.
		if (area.HasTurn()) {
			area = area.GetAreaRandom();
		}
		yield return new WaitForSeconds(1f);
		yield return StartCoroutine(shake(1f));
		// The old cat stays through the 1 s wait and the 1 s shake, then is replaced by a new cat
		// with a 5 s shield.
		Destroy(oldCat);
		cat = createCat(area.transform);
		cat.controller = this;
		cat.area = area;
		cat.AddShieldTime(5f);
		catTransform = cat.transform;
		lateUpdate = followCat;
		// Time is slowed to 0.2 before App.SetTimeScale is called with 1 and 0.5.
		Time.timeScale = 0.2f;
		App.SetTimeScale(1f, 0.5f);
		createCrow(cat);
		// setupCamera snaps the camera to the new cat at once, whereas followCat would only ease
		// toward it.
		setupCamera();
	}
	
	private IEnumerator finishGame()
	{
		Sfx.PlayClipAtPoint(finishClip, Vector3.zero);
		Music.PlayMusic(failMusic);
		yield return new WaitForSeconds(0.5f);
		App.Moneys += Coins;
		Messenger<Controller>.Invoke("ControllerFinish", this);
		// Clearing cat turns followCat into a no-op after the finish.
		cat = null;
	}
	
	private IEnumerator failGame()
	{
		Music.PlayMusic(failMusic);
		yield return new WaitForSeconds(1f);
		// Coins are credited before the shake and the ControllerFail broadcast.
		App.Moneys += Coins;
		yield return StartCoroutine(shake(1f));
		Messenger<Controller>.Invoke("ControllerFail", this);
	}
	
	private void lifeGet(Life life)
	{
		print("Get a life");
		lifeCount++;
		Messenger<Controller>.Invoke("LifeCountChanged", this);
	}
	
	protected void LateUpdate()
	{
		// This runs after every Update of the frame, so the camera reads the cat's final position
		// for that frame.
		if (lateUpdate != null) {
			lateUpdate();
		}
	}
	
	/// <summary>
	/// Same placement as followCat, but applied instantly at height 2 instead of smoothed toward
	/// height 1.6.
	/// </summary>
	private void setupCamera()
	{
		if (cat && cat.area) {
			Transform trans = cat.area.transform;
			// Direction (0, 1, -5) in the area's local space points back along the area and
			// slightly up; the ray stops at the first wall within 1.5 units, otherwise the camera
			// sits 1.5 units along it.
			Vector3 dir = new Vector3(0, 1, -5).normalized;
			
			float dist = 1.5f;
			Vector3 catOrg = VectorUtils.ScaleLocal(trans, catTransform.position, new Vector3(0, 1, 1));
			Vector3 f = trans.transform.TransformDirection(dir);
			Ray ray = new Ray(catOrg, f);
			
			Vector3 r;
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, dist, Consts.WallLayerMask)) {
				r = hit.point;
			} else {
				r = ray.GetPoint(dist);
			}
			r.y = 2f;
			
			cameraTransform.position = r;
			cameraTransform.rotation = Quaternion.LookRotation(trans.forward);
		}
	}
	
	private void followCat()
	{
		if (cat && cat.area) {
			Transform trans = cat.area.transform;
			Vector3 dir = new Vector3(0, 1, -5).normalized;
			
			float dist = 1.5f;
			Vector3 catOrg = VectorUtils.ScaleLocal(trans, catTransform.position, new Vector3(0, 1, 1));
			Vector3 f = trans.transform.TransformDirection(dir);
			Ray ray = new Ray(catOrg, f);
			
			Vector3 r;
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, dist, Consts.WallLayerMask)) {
				r = hit.point;
			} else {
				r = ray.GetPoint(dist);
			}
			r.y = 1.6f;
			
			Vector3 camPos = cameraTransform.position;
			// SmoothDamp with 0.5 s smoothing carries its speed in cameraVeclocity between frames,
			// so that field must persist across calls.
			cameraTransform.position = Vector3.SmoothDamp(camPos, r, ref cameraVeclocity, 0.5f);
			
			Vector3 catPos = catTransform.position;
			catPosition.x = catPos.x;
			catPosition.z = catPos.z;
			catPosition.y = 0.02f;
			Quaternion camRot = cameraTransform.rotation;
			Quaternion rot = Quaternion.LookRotation(trans.forward);
			// Rotation eases toward the area's forward direction at a factor of 3 per second.
			cameraTransform.rotation = Quaternion.Lerp(camRot, rot, Time.deltaTime * 3);
			
			// Every fifth frame, objects on the visual layer within 3 units between the camera and
			// the cat (vertical offset halved) are pushed aside by avoid.
			if (Time.frameCount % 5 == 0) {
				Vector3 catOrigin = catTransform.position - cameraTransform.position;
				catOrigin.y *= 0.5f;
				Ray ray2 = new Ray(cameraTransform.position, catOrigin);
				RaycastHit[] hits = Physics.RaycastAll(ray2, 3, 1 << Consts.VisualLayer);
				foreach (var hit2 in hits) {
					Transform tree = hit2.collider.transform;
					StartCoroutine(avoid(cameraTransform, tree));
				}
			}
		}
	}
	
	/// <summary>
	/// Removing the animation, collider and Tree component keeps the object out of later raycasts;
	/// it then slides away from the camera, sideways motion weighted tenfold, at roughly 5 units
	/// per second while sinking at 1 unit per second.
	/// </summary>
	private IEnumerator avoid(Transform cam, Transform trans)
	{
		Destroy(trans.animation);
		Destroy(trans.collider);
		Destroy(trans.GetComponent<Tree>());
		float time = 0f;
		while (trans || time < 0.1f) {
			Vector3 side = cam.InverseTransformPoint(trans.position);
			side.x *= 10f;
			side.Normalize();
			side = cam.TransformDirection(side) * 5f;
			side.y = -1f;
			trans.position += side * Time.deltaTime;
			time += Time.deltaTime;
			yield return 0;
		}
	}
	
	private Vector3 catPosition;
	private Vector3 cameraVeclocity;
	
	private void achivementCompleted(Achivement achivement)
	{
		// The achievement is kept for Coins and GetNextForCompleted, then announced again as
		// AchivementHint.
		completed.Add(achivement);
		Messenger<Achivement>.Invoke("AchivementHint", achivement);
	}
	
	public Achivement[] GetCompleted()
	{
		return completed.ToArray();
	}
	
	/// <summary>
	/// Collects the successors, not yet completed, of every completed achievement; a child shared
	/// by two parents appears twice.
	/// </summary>
	public Achivement[] GetNextForCompleted()
	{
		List<Achivement> list = new List<Achivement>();
		foreach (Achivement parent in completed) {
			foreach (Achivement child in parent.nexts) {
				if (!child.Completed) {
					list.Add(child);
				}
			}
		}
		return list.ToArray();
	}
}
