/*
 * Controls the runner character. Motions are prefab objects looked up by name and instantiated,
 * and at most one is active through CurrentMotion. When a motion stops, OnStopMotion turns the
 * pending nextAction string into a SendMessage call to the matching "…Action" method. Swipes, tilt
 * and arrow keys either set nextAction or replace the motion directly. Area changes, obstacles,
 * walls and missing ground choose turns, hitches, bounces or Fail. Update drives the current
 * motion, holds the cat's sideways offset on flat motions, and counts down the shield, rocket and
 * magnet timers.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Cat : MonoBehaviour {
		/// <summary>
		/// Scales offsetX (from -1 to 1) into a sideways distance from the area's centre line, so
		/// offsetX 0.5 gives 0.2 units.
		/// </summary>
		private const float maxOffset = 0.4f;
		/// <summary>
		/// Length of the forward ray in CheckBounce.
		/// </summary>
		private const float collideDistance = 0.45f;

		/// animation components
		
		public Transform root;
		
		private Animation _animation;
		
		/// references
		
		public Area area;
		
		public Transform stars;

		/// <summary>
		/// Motion prefabs, matched by GameObject name in getMotionByName. The first match wins.
		/// </summary>
		public MotionBase[] motions;

		/// <summary>
		/// Name of the action to run when the current motion stops. For example, "jump" calls
		/// jumpAction. It is cleared after each dispatch.
		/// </summary>
		public string nextAction;

		private MotionBase currentMotion;
		
		public ParticleEmitter dust;
		
		/// internal states
		
		private Transform _transform;

		private float height;
		
		private MotionArea motionArea;
		
		/// <summary>
		/// Sideways steering value, moved toward the range -1 to 1 by processUserInput.
		/// </summary>
		public float offsetX;
		
		public AudioClip[] taps;
	
		public ParticleEmitter tapEmitter;

		public AudioClip[] fatals;

		public AudioClip[] pains;
		
		public AudioClip[] disapoints;

		public Transform head;

		public Rigidbody[] sousages;

		public Controller controller;

		/// <summary>
		/// Seconds of helmet left. It counts down in Update and removes the helmet at zero.
		/// </summary>
		private float shieldTime;

		/// <summary>
		/// Seconds of rocket power left. Reaching zero doesn't remove the rocket by itself:
		/// SetNewArea then asks the path for a landing.
		/// </summary>
		private float powerTime;

		private float magnetTime;

		public GameObject rocket;
		public GameObject helmet;
		public GameObject magnet;

		public Transform shadow;

		public Rigidbody helmetSource;
		public Rigidbody rocketSource;

		public Transform[] foots;

		/// <summary>
		/// Makes Fail run only once.
		/// </summary>
		private bool failed;

		/// flags
		
		private bool landingRequested;

		/// <summary>
		/// Lets a jump started from a non-jump motion be followed by one more jump.
		/// </summary>
		public bool canDoblejump;

		/// <summary>
		/// When set, obstacles are ignored while the current motion is a Slide.
		/// </summary>
		public bool poweredSlide;
		
		protected void Awake() {
				_transform = transform;
				_animation = animation;
				useGUILayout = false;
				// All equipment starts hidden, so its active flag works as the "power-up on" state
				// checked throughout.
				rocket.SetActiveRecursively(false);
				helmet.SetActiveRecursively(false);
				magnet.SetActiveRecursively(false);
		}
		
		protected void Start() {
				stars.gameObject.SetActiveRecursively(false);
				dust.emit = false;
				tapEmitter.emit = false;
				// The first motion starts one unit ahead and doesn't allow jumping.
				CurrentMotion = CreateMotion("Run", _transform.position + _transform.forward * 1, _transform.rotation, 0);
				CurrentMotion.canJump = false;
				CurrentMotion.flat = true;

				// Started by name because Fail stops it with StopCoroutine("processUserInput"),
				// which only works for coroutines started by string.
				StartCoroutine("processUserInput");
				StartCoroutine(updateDistance());

				//create sousages for the head
				rigidbody.centerOfMass = Vector3.zero;
				rigidbody.inertiaTensor = Vector3.one;
				// The first sousage is made kinematic and attached to the head, and the others are
				// detached from the hierarchy.
				if (sousages.Length > 0) {
						sousages[0].isKinematic = true;
						sousages[0].transform.parent = head;
						for (int i = 1; i < sousages.Length; i++) {
								sousages[i].transform.parent = null;
						}
				}
				foreach (var item in sousages) {
						Destroy(item.gameObject);
				}
				Destroy(shadow.gameObject);
		}
		
		//properties motion
		public MotionBase CurrentMotion {
				get {
						return currentMotion;
				}
				// Replacing the motion stops and destroys the old motion object before the new one
				// is wired to this cat and started. Assigning null only tears down, as Fail and
				// OnDisable do.
				set {
						if (currentMotion) { // stop
								currentMotion.MotionStop();
								Destroy(currentMotion.gameObject);
						}
						
						currentMotion = value;
						
						// start
						if (currentMotion) {
								currentMotion.cat = this;
								currentMotion.handler = this;
								currentMotion.MotionStart();
						}
				}
		}
		
		public void OnStopMotion(MotionBase motion) {
				// When nothing is queued, the choice is: rocket on, then "fly"; else the area's
				// default action; else "run".
				if (string.IsNullOrEmpty(nextAction)) {
						if (rocket.active) {
								nextAction = "fly";
						} else if (area) {
								nextAction = area.defaultAction;
						} else {
								nextAction = "run";
						}
				}
				// SendMessage runs synchronously, so clearing nextAction afterwards discards the
				// name that was just used.
				SendMessage(nextAction + "Action");
				nextAction = null;
		}

		//Motion Feature
		MotionBase getMotionByName(string motionName) {
				// A linear scan that returns null when no prefab has the name.
				foreach (var item in motions) {
						if (item.gameObject.name == motionName) {
								return item;
						}
				}
				return null;
		}
		private MotionBase CreateMotion(string motionName, Vector3 position, Quaternion rotation, float time) {
				var prefab = getMotionByName(motionName);
				var motion = (MotionBase)Instantiate(prefab, position, rotation);
				motion.cat = this;
				// A time of 0 keeps the prefab's own motionTime. Either way, the result is scaled,
				// so 0.6 with a multiplier of 0.5 becomes 0.3.
				if (time != 0) {
						motion.motionTime = time;
				}
				motion.motionTime *= controller.DurationMultiplier;
				return motion;
		}

		/// <summary>
		/// Each source motion is cloned under a new parent at the source's world pose. The caller
		/// still owns the sources and may destroy them, as turn2 does.
		/// </summary>
		public ComposeMotion CreateComposeMotion(params MotionBase[] motions) {
				//create gameObject, add ComposeMotion, for all 
				var go = new GameObject("ComposeMotion");

				var compose = go.AddComponent<ComposeMotion>();
				compose.cat = this;
				// Tolerance on the composed motion stops OnSwipe from hitching on a side swipe
				// with no turn.
				compose.tolarance = true;

				var trans = go.transform;
				var list = new List<MotionBase>(motions.Length);

				foreach (var item in motions) {
						var motion = item.Clone();
						motion.transform.parent = trans;
						motion.transform.position = item.transform.position;
						motion.transform.rotation = item.transform.rotation;
						list.Add(motion);
				}
				compose.motions = list.ToArray();
				return compose;
		}

		private void lineAction() {
				var pos = GetFloor(_transform.position);
				CurrentMotion = CreateMotion("Line", pos, _transform.rotation, 0);
		}

		private void runAction() {
				var areaTransform = area.transform;
				var current = _transform.position;
				// The target lies 1.3 units ahead at floor height and is shifted to the current
				// sideways offset.
				var floor = GetFloor(current + _transform.forward * 1.3f);
				CurrentMotion = CreateMotion("Run", CalculateOffset(floor), areaTransform.rotation, 0);
				CurrentMotion.checkFail = true;
				CurrentMotion.flat = true;
				CurrentMotion.canJump = true;
		}

		private void hitch(int direction) {
				// A helmet fully protects against a hitch.
				if (helmet.active) {
						return;
				}
				var target = _transform.position + area.forward * 1.3f;
				var motion = CreateMotion("Hitch", target, _transform.rotation, 0);
				// The swipe direction (-1, 0 or 1) is handed to the Hitch component.
				motion.GetComponent<Hitch>().direction = direction;
				CurrentMotion = motion;
				CurrentMotion.canJump = false;
				Messenger<Cat>.Invoke("CatHitch", this);
				SfxQueue.PlayClipAtPoint(pains, _transform.position);
		}

		private void jumpAction() {
				var doubleJump = canDoblejump;
				// A jump started from a jump never allows another jump, so canDoblejump grants
				// only one extra jump.
				if (CurrentMotion && CurrentMotion.isJump) {
						doubleJump = false;
				}
				var areaTransform = area.transform;
				// Jumps land 3 units ahead, and slides end 2 units ahead.
				var floor = GetFloor(_transform.position + area.forward * 3f);
				CurrentMotion = CreateMotion("Jump", CalculateOffset(floor), areaTransform.rotation, 0);
				CurrentMotion.checkFail = true;
				CurrentMotion.flat = true;
				CurrentMotion.canJump = doubleJump;
				CurrentMotion.isJump = true;
		}

		private void slideAction() {
				var areaTransform = area.transform;
				var floor = GetFloor(_transform.position + area.forward * 2f);
				CurrentMotion = CreateMotion("Slide", CalculateOffset(floor), areaTransform.rotation, 0);
				CurrentMotion.flat = true;
				CurrentMotion.canJump = true;
		}

		private void bounce(RaycastHit hit) {
				// The cat is knocked 2 units back along the area's forward. Without a helmet this
				// also counts as a hitch for listeners.
				var target = GetFloor(_transform.position - area.forward * 2);
				CurrentMotion = CreateMotion("Bounce", target, area.transform.rotation, 0);
				CurrentMotion.canJump = false;
				if (!helmet.active) {
						Messenger<Cat>.Invoke("CatHitch", this);
				}
				dust.Emit(2);
				SfxQueue.PlayClipAtPoint(pains, _transform.position);
		}
		
		private bool CheckWall(Vector3 dir, Transform next) {
				// The ray starts 0.3 units above the cat's origin and points sideways-forward in
				// local space, toward the turn side for a turn.
				var ray = new Ray(_transform.TransformPoint(new Vector3(0, maxOffset - 0.1f, 0)), _transform.TransformDirection(dir));
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, 3f, Consts.WallLayerMask)) {
						// Only a wall facing back at the cat (its normal more than 150° from
						// forward) counts, so glancing side walls are ignored.
						if (Vector3.Angle(hit.normal, _transform.forward) > 150) {
								return true;
						}
				}
				return false;
		}

		/// <summary>
		/// turn2 calls this only after CheckWall has found a wall along the same ray.
		/// </summary>
		private RaycastHit GetWall(Vector3 dir) {
				var ray = new Ray(_transform.TransformPoint(new Vector3(0, maxOffset - 0.1f, 0)), _transform.TransformDirection(dir));
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, 3f, Consts.WallLayerMask)) {
						return hit;
				}
				return hit;
		}
		
		private Vector3 GetFloor(Vector3 pos) {
				// Every motion target is put at floor height 0.02.
				pos.y = 0.02f;
				return pos;
		}

		private void turn(int multiplier, Transform next) {
				// A wall ahead on the turn side leads to a two-step wall jump. Otherwise the cat
				// runs straight onto the next area.
				if (CheckWall(new Vector3(multiplier, maxOffset, 1), next)) {
						turn2(multiplier, next);
				} else {
						turn1(multiplier, next);
				}

		}

		private void turn1(int multiplier, Transform next) {
				var pos = _transform.position;
				var nextPos = next.position + next.right * offsetX * maxOffset;
				nextPos = GetFloor(nextPos);
				// Duration is 0.15 seconds per unit of distance, so a 4 unit move takes 0.6
				// seconds before the controller's multiplier.
				CurrentMotion = CreateMotion("Run", nextPos, next.rotation, (nextPos - pos).magnitude * 0.15f);
				CurrentMotion.checkBounce = false;
				CurrentMotion.checkFail = true;
				// Non-flat, so Update doesn't pin the cat to the old area's sideways position
				// during the turn.
				CurrentMotion.flat = false;
				CurrentMotion.canJump = false;
				area = next.GetComponent<Area>();
		}

		//two ways to turn
		private void turn2(int multiplier, Transform next) {
				// The first jump lands on the wall point with its up axis tilted back against the
				// current heading. The second jumps off to a point 2 units further sideways.
				var pos = _transform.position;
				var wall = GetWall(new Vector3(multiplier, maxOffset, 1));
				/// jump to wall
				var r = Quaternion.LookRotation(next.forward, -_transform.forward * 1 + Vector3.up * 0.5f);
				var motion = CreateMotion("Jump", wall.point, r, 0.6f);
				motion.gameObject.name = "First";
				motion.checkBounce = false;
				motion.canJump = false;

				/// go to pos
				var target = wall.point + _transform.TransformDirection(new Vector3(multiplier * 2f, 0, 0));
				// The point is rescaled by (0,1,1) in next's local frame, then moved to the cat's
				// sideways offset along next.right.
				target = VectorUtils.ScaleLocal(next, target, new Vector3(0, 1, 1)) + next.right * offsetX * maxOffset;
				target -= _transform.forward * 0.3f;
				target = GetFloor(target);
				// The second jump keeps the cat's current height instead of floor height.
				target.y = pos.y;
				var nextRotation = next.rotation;
				var motion2 = CreateMotion("Jump", target, nextRotation, 0.5f);
				motion2.gameObject.name = "Second";
				motion2.checkBounce = false;
				motion2.checkFail = false;
				motion2.canJump = false;
				CurrentMotion = CreateComposeMotion(motion, motion2);
				// The sources are destroyed because the compose motion holds its own clones.
				Destroy(motion.gameObject);
				Destroy(motion2.gameObject);
				CurrentMotion.checkBounce = false;
				CurrentMotion.checkFail = false;
				CurrentMotion.canJump = false;
				area = next.GetComponent<Area>();
		}

		//flying Action

		private void flyAction() {
				var areaTransform = area.transform;
				// The cat's position is rescaled by (0,1,1) in the area's frame before the flight
				// target is set 3 units ahead at height 0.5.
				var pos = VectorUtils.ScaleLocal(area.transform, _transform.position, new Vector3(0, 1, 1));
				var nextPos = pos + areaTransform.forward * 3;
				nextPos.y = 0.5f;
				CurrentMotion = CreateMotion("Fly", nextPos, areaTransform.rotation, 0);
				CurrentMotion.flat = true;
				CurrentMotion.canJump = true;
		}
		
		private void flyTo(int multiplier, Transform next) {
				var pos = next.position;
				pos.y = 0.5f;
				// maxOffset doubles as the flight time here, so the flight lasts 0.4 seconds
				// before scaling.
				CurrentMotion = CreateMotion("Fly", pos, next.rotation, maxOffset);
				CurrentMotion.canJump = true;
				area = next.GetComponent<Area>();
		}

		//motion area
		public void SetMotionArea(MotionArea area) {
				// Entering a motion area sets its swipe direction as the preferred one on the
				// Swipe component.
				this.motionArea = area;
				if (motionArea) {
						GetComponent<Swipe>().preferedDirection = motionArea.swipeDirection;
						GetComponent<Swipe>().Check(motionArea.swipeDirection);
				}
		}

		public void RemoveMotionArea(MotionArea area) {
				// Only the area that is active now can be removed, so leaving an older area
				// doesn't clear a newer one. The preference goes back to Vertical.
				if (motionArea == area) {
						GetComponent<Swipe>().Check(motionArea.swipeDirection);
						GetComponent<Swipe>().preferedDirection = FingerGestures.SwipeDirection.Vertical;
						motionArea = null;
				}
		}

		
		protected void Landing() {
				// Clears the request so a later power-up can ask for another landing. Dropping the
				// rocket gives a 3 second shield.
				landingRequested = false;
				if (rocket.active) {
						rocket.SetActiveRecursively(false);
						AddShieldTime(3);
						dropRocket();
				}
		}
		
		public void SetNewArea(Area newArea) {
				area = newArea;
				
				// A landing is asked of the path only once, after power has run out while flying.
				if (rocket.active && powerTime <= 0 && !landingRequested) {
						landingRequested = true;
						newArea.GetParentComponent<Path>().NeedLanding();
				}

				if (rocket.active) {
						var dir = newArea.GetRandomDir();
						// A direction of 0 means no turn was picked, so the flight goes straight
						// ahead.
						if (dir != 0) {
								flyTo(dir, newArea.GetTurn(dir));
						} else {
								flyAction();
						}
						nextAction = "fly";
						GetComponent<Swipe>().preferedDirection = FingerGestures.SwipeDirection.None;
				} else {
						if (newArea.jumpPosition) {
								// The run target is the cat's spot projected onto the jump axis
								// and moved 2 units ahead, and it is never behind the jump
								// position. A cat at local z -3 gets z max(0, -1) = 0.
								var pos = newArea.jumpPosition.InverseTransformPoint(_transform.position);
								pos.x = 0;
								pos.z = Mathf.Max(0, pos.z + 2);
								pos.y = 0;
								pos = newArea.jumpPosition.TransformPoint(pos);
								var nextPos = GetFloor(pos);
								CurrentMotion = CreateMotion("Run", nextPos, newArea.jumpPosition.rotation, 0);
								CurrentMotion.flat = false;
								CurrentMotion.canJump = false;
								nextAction = newArea.defaultAction;
								GetComponent<Swipe>().preferedDirection = FingerGestures.SwipeDirection.Vertical;
						} else {
								nextAction = newArea.defaultAction;
								bool right = newArea.GetTurn(1);
								bool left = newArea.GetTurn(-1);
								FingerGestures.SwipeDirection direction;
								// Sets the swipe hint from the turns the area offers: both give
								// Horizontal, one gives its side, none gives Vertical.
								if (left && right) {
										direction = FingerGestures.SwipeDirection.Horizontal;
								} else if (left) {
										direction = FingerGestures.SwipeDirection.Left;
								} else if (right) {
										direction = FingerGestures.SwipeDirection.Right;
								} else {
										direction = FingerGestures.SwipeDirection.Vertical;
								}
								GetComponent<Swipe>().preferedDirection = direction;

						}
				}
				// Continuous motions end at the area edge so that the new area's action can take
				// over.
				if (currentMotion && currentMotion.isContinious) { // finish continios motion in edge of area
						currentMotion.MotionFinish();
				}
		}

		public void Fail() {
				if (failed) {
						return;
				}
				failed = true;
				if (helmet.active) {
						helmet.SetActiveRecursively(false);
						dropHelmet();
				}
				if (rocket.active) {
						rocket.SetActiveRecursively(false);
						dropRocket();
				}
				// Removing Swipe and stopping the input coroutine ends all player control before
				// the component hands over to DeadCat.
				Destroy(GetComponent<Swipe>());
				var pos = _transform.position;

				CurrentMotion = null;
				
				Messenger<Cat>.Invoke("CatFail", this);
				// The bounce animation is restarted from its first frame.
				_animation["bounce"].time = 0;
				_animation["bounce"].enabled = true;
				
				StopCoroutine("processUserInput");
				
				dust.Emit(2);
				SfxQueue.PlayClipAtPoint(fatals, _transform.position);
				

				var deadCat = gameObject.AddComponent<DeadCat>();
				deadCat.hits = pains;
				deadCat.dust = dust;
				// Only this component is destroyed. The GameObject stays, with DeadCat on it.
				Destroy(this);
		}
		
		public void Obstacle(Obstacle obstacle) {
				// Helmet or rocket makes the cat immune. Tutorial areas and a powered slide also
				// skip the hitch.
				if (!helmet.active && !rocket.active) {
						if (poweredSlide && CurrentMotion is Slide) {
								return;
						}
						if (area.isTutorual) {
								return;
						}
						hitch(0);
				}
		}
		
		protected void Update() {
				var pos = _transform.position;
				if (currentMotion) {
						// currentMotion is checked again after MotionUpdate before it is used
						// further.
						currentMotion.MotionUpdate();
						if (currentMotion && area && currentMotion.flat) {
								// Flat motions are pinned to the sideways offset, then turn slowly
								// toward the direction actually moved this frame. The zero check
								// avoids LookRotation on a zero vector.
								area.SetX(_transform, offsetX * maxOffset);
								var dir = _transform.position - pos;
								if (dir != Vector3.zero) {
										_transform.rotation = Quaternion.Lerp(_transform.rotation, Quaternion.LookRotation(dir), Time.deltaTime);
								}
						}
				}

				if (shieldTime > 0) {
						shieldTime -= Time.deltaTime;
						if (shieldTime <= 0) {
								shieldTime = 0;
								//helm
								helmet.SetActiveRecursively(false);
								// Helmet expiry plays a sound and drops a physics copy of the
								// helmet.
								SfxQueue.PlayClipAtPoint(disapoints, _transform.position);
								dropHelmet();
						}
				}
				
				if (magnetTime > 0) {
						magnetTime -= Time.deltaTime;
						if (magnetTime <= 0) {
								magnetTime = 0;
								magnet.SetActiveRecursively(false);
								SfxQueue.PlayClipAtPoint(disapoints, _transform.position);
						}
				}
				if (powerTime > 0) {
						powerTime -= Time.deltaTime;
						if (powerTime <= 0) {
								powerTime = 0;
						}
				}
				if (shadow) {
						shadow.rotation = Quaternion.LookRotation(Vector3.down, _transform.forward);
				}
		}
		
		public Vector3 CalculateOffset(Vector3 pos) {
				if (area) {
						var trans = area.transform;
						var newPos = trans.InverseTransformPoint(pos);
						// Only the sideways axis in the area's frame is replaced, and height and
						// forward distance are kept. Without an area the point is returned
						// unchanged.
						newPos.x = offsetX * maxOffset;
						return trans.TransformPoint(newPos);
				}
				return pos;
		}
		
		public void CheckBounce() {
				// A wall within 0.45 units along the root's forward causes a bounce.
				var r = new Ray(root.position, root.forward);
				RaycastHit hit;
				if (Physics.Raycast(r, out hit, collideDistance, Consts.WallLayerMask)) {
						bounce(hit);
				}
		}
		
		public bool CheckFail() {
				var pos = _transform.position;
				// A 0.1 radius sphere is cast down 3 units from one unit above the cat. With no
				// land under it, the cat fails and the result is true.
				pos.y ++;
				var ray = new Ray(pos, Vector3.down);
				RaycastHit hit;
				if (Physics.SphereCast(ray, 0.1f, out hit, 3f, Consts.LandLayerMask)) {
						return false;
				}
				Fail();
				return true;
		}

		protected void OnEnable() {
				
		}
		
		protected void OnDisable() {
				// Disabling the cat tears down the active motion so it isn't left running on its
				// own.
				CurrentMotion = null;
		}

		public void ItemActivated(ItemInfo info) {
				var ii = (ItemInfo)Instantiate(info, root.position, root.rotation);
				ii.transform.parent = root;
		}

		protected void OnSwipe(FingerGestures.SwipeDirection direction) {
				// While the rocket is on, during the first half of a bounce, or while walking a
				// line, swipes are ignored.
				if (rocket.active) {
						return;
				}
				//disable on finish
				if (_animation["bounce"].enabled && _animation["bounce"].normalizedTime < 0.5f) {
						return;
				}
                if (_animation["walkByLine"].enabled) {
                        return;
                }

				// A swipe that matches the motion area plays that area's motions as one composed
				// motion, and the area is used up.
				if (motionArea && motionArea.swipeDirection == direction) {
						motionArea.isActivated = true;

						CurrentMotion = CreateComposeMotion(motionArea.motions);

						motionArea = null;
				} else {
						
						switch (direction) {
								case FingerGestures.SwipeDirection.Down:
								

								// Slide and jump are allowed only when the current motion permits
								// jumping.
								if (currentMotion.canJump) {
										slideAction();
								}
								break;
						case FingerGestures.SwipeDirection.Up:
								
								if (currentMotion.canJump) {
										jumpAction();
								}
								break;
						case FingerGestures.SwipeDirection.Left: {
								var next = area.GetTurn(-1);
								if (next) {
										turn(-1, next);
								} else if (!CurrentMotion.tolarance && !area.isTutorual) {
										hitch(-1);
								}
								break;
						}
						case FingerGestures.SwipeDirection.Right: {
								var next = area.GetTurn(1);
								if (next) {
										turn(1, next);
								} else if (!CurrentMotion.tolarance && !area.isTutorual) {
										hitch(1);
								}
								break;
						}
								
						}
				}
		}

		public static float GetTilt() {
				return Input.acceleration.y;
		}
		
		IEnumerator processUserInput() {
				while (true) {
						
						var tilt = GetTilt();
						// A tilt of 0.05 gives a target of clamp(-0.6) = -0.6. offsetX eases
						// toward it at a rate of 5 per second. With no tilt, the arrow keys ease
						// it toward ±1.
						if (tilt != 0) {
								offsetX = Mathf.Lerp(offsetX, Mathf.Clamp(-GetTilt() * 12, -1f, 1f), Time.deltaTime * 5f);
						} else {
								if (Input.GetKey(KeyCode.LeftArrow)) {
										offsetX = Mathf.Lerp(offsetX, -1, Time.deltaTime * 3);
								} else if (Input.GetKey(KeyCode.RightArrow)) {
										offsetX = Mathf.Lerp(offsetX, 1, Time.deltaTime * 3);
								}
						}
						//web
						if (Input.GetKey(KeyCode.DownArrow)) {
								print("slide");
								nextAction = "slide";
						} else if (Input.GetKey(KeyCode.UpArrow)) {
								nextAction = "jump";
						}
						yield return new WaitForEndOfFrame();
			
				}
		}

		IEnumerator updateDistance() {
				while (true) {
						if (area) {
								controller.Distance = area.GetDistance(_transform);
						}
						// The controller's distance is refreshed 10 times a second instead of
						// every frame.
						yield return new WaitForSeconds(0.1f);
				}
		}

		public float ShieldTime { get { return shieldTime; } }

		public void AddShieldTime(float time) {
				// Times add up, and the helmet shows while any time is left.
				shieldTime += time;
				if (shieldTime > 0) {
						//helm
						helmet.SetActiveRecursively(true);
				}
		}

		public float PowerTime { get { return powerTime; } }
		public void AddPowerTime(float time) {
				powerTime += time;
				// Flying starts only when the rocket isn't already on. Any pending landing on the
				// path is cancelled.
				if (powerTime > 0 && !rocket.active) {
						flyAction();
						rocket.SetActiveRecursively(true);
						area.GetParentComponent<Path>().CancelLanding();
				}
		}
		public float MagnetTime { get { return magnetTime; } }
		public void AddMagnetTime(float time) {
				magnetTime += time;
				if (magnetTime > 0) {
						magnet.SetActiveRecursively(true);
				}
		}

		void dropHelmet() {
				var fakeHelm = (Rigidbody)Instantiate(helmetSource, helmet.transform.position, helmet.transform.rotation);
				// The dropped prop is a physics copy that removes itself after 5 seconds.
				Destroy(fakeHelm.gameObject, 5);
		}

		void dropRocket() {
				var fakeRocket = (Rigidbody)Instantiate(rocketSource, rocket.transform.position, rocket.transform.rotation);
				Destroy(fakeRocket.gameObject, 5);
		}
}
