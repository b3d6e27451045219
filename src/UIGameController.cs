/*
 * Drives the in-game HUD: while enabled it listens for game messages and turns them into label
 * text, life icons, a balance bar, cloned notification and achievement popups, and tutorial swipe
 * hints. Tutorial handling is a two-step exchange: tutorial spawns hints and stores the info, and
 * a matching swipe later restores the time scale and clears it. Activate prepares the screen for
 * play and Deactivate shows the banner again. Focus loss, app pause and the Escape key all open
 * the pause panel.
 */
using UnityEngine;
using System.Collections;

public class UIGameController : MonoBehaviour {

	public UIPanel		panel;
	public UILabel		pointsText;
	public UILabel		distanceText;
	public UILabel		tutorialText;
	public GameObject[] hints;
	public UIAchivementItem achivementHint;
	public UINotification notificationSource;
	public Transform	hintPosition;
	/// <summary>
	/// Tutorial step still waiting for a swipe; null when none is pending or after a matching swipe
	/// has cleared it.
	/// </summary>
	private TutorialInfo lastTutorialInfo;
	public UIGrid		lifes;
	public UISprite		lifeSource;
	public UISprite		balanceLeft;
	public UISprite		balanceRight;
	public UISprite		borderLine;
	public GameObject	pause;

	// Use this for initialization
	protected void Start () {
		useGUILayout	= false;
		
		pointsText.text = string.Empty;
		distanceText.text = string.Empty;
		tutorialText.text = string.Empty;
	}
	
	/// <summary>
	/// Resets the HUD for a new run: clears score and distance, raises the frame rate to 60, hides
	/// the banner and the balance bar, and resets each Swipe object in the scene.
	/// </summary>
	protected void Activate() {
		Google.analytics.logPageView("Game");
		
		pointsText.text	= string.Empty;
		distanceText.text = string.Empty;
	
		Application.targetFrameRate = 60;
		
		UI.instance.BannerVisibility = false;
		
		balanceLeft.gameObject.active = false;
		balanceRight.gameObject.active = false;
		borderLine.gameObject.active = false;
		
		Swipe[] swipes = (Swipe[])FindObjectsOfType(typeof(Swipe));
		foreach(Swipe swipe in swipes)
			swipe.Reset();
	}
	
	protected void Deactivate() {
		UI.instance.BannerVisibility = true;
	}
	
	/// <summary>
	/// Listeners are added here and removed in OnDisable with the same keys and handlers, so
	/// messages reach this HUD only while it is enabled.
	/// </summary>
	protected void OnEnable() {
		Messenger<Controller>.AddListener("DistanceChanged",	distanceChanged);
		Messenger<Controller>.AddListener("PointsChanged",		pointsChanged);
		Messenger<Controller>.AddListener("LifeCountChanged",	updateLifes);
		Messenger<Achivement>.AddListener("AchivementHint",		achivementShow);
		Messenger<TutorialInfo>.AddListener("Tutorial",			tutorial);
		Messenger<Notification>.AddListener("Notification",		showNotification);
		
		Messenger<FingerGestures.SwipeDirection>.AddListener("Swipe", swipe);
		
		Messenger<Line>.AddListener("LineStart", lineStart);
	}

	protected void OnDisable() {
		Messenger<Controller>.RemoveListener("DistanceChanged",		distanceChanged);
		Messenger<Controller>.RemoveListener("PointsChanged",		pointsChanged);
		Messenger<Controller>.RemoveListener("LifeCountChanged",		updateLifes);
		Messenger<Achivement>.RemoveListener("AchivementHint",		achivementShow);
		Messenger<TutorialInfo>.RemoveListener("Tutorial",			tutorial);
		Messenger<Notification>.RemoveListener("Notification",		showNotification);
		
		Messenger<FingerGestures.SwipeDirection>.RemoveListener("Swipe", swipe);
		
		Messenger<Line>.RemoveListener("LineStart", lineStart);
	}
	
	private void lineStart(Line line) {
		StartCoroutine(updateLine(line));		
	}
	
	/// <summary>
	/// Runs once per frame for as long as the Line object exists and shows one bar per side: a
	/// negative balance fills the left bar, zero or positive fills the right. The magnitude sets
	/// both colour and width; for balance -0.5 the left bar is halfway from light green to red and
	/// 125 wide. Lerp clamps, so magnitudes above 1 stay at 250 and full red.
	/// </summary>
	private IEnumerator updateLine(Line line) {
		Color start	= new Color(0.5f, 1, 0.5f, 1);
		Color end	= new Color(1.0f, 0, 0, 1);
		while(line) {
			borderLine.gameObject.active = true;
			
			if(line.balance < 0) {
				balanceLeft.gameObject.active = true;
				balanceLeft.color = Color.Lerp(start, end, Mathf.Abs(line.balance));
				balanceLeft.transform.localScale = new Vector3(Mathf.Lerp(0, 250, Mathf.Abs(line.balance)), 40, 1);
				balanceRight.gameObject.active = false;
			}
			else {
				balanceRight.gameObject.active = true;
				balanceRight.color = Color.Lerp(start, end, Mathf.Abs(line.balance));
				balanceRight.transform.localScale = new Vector3(Mathf.Lerp(0, 250, Mathf.Abs(line.balance)), 40, 1);
				balanceLeft.gameObject.active = false;
			}
			// Waits one frame before sampling the balance again.
			yield return 0;
		}
		
		// Reached once the line is destroyed; hides the whole indicator.
		borderLine.gameObject.active = false;
		balanceLeft.gameObject.active = false;
		balanceRight.gameObject.active = false;
	}
	
	/// <summary>
	/// Clones the notification template as a child of this HUD at its origin and unit scale, and
	/// fills its text and sprite from the message.
	/// </summary>
	private void showNotification(Notification note) {
		UINotification notification = ComponentUtils.Clone<UINotification>(notificationSource);
		notification.title.text			= note.text;
		notification.sprite.spriteName	= note.spriteName;
		notification.transform.parent	= transform;
		notification.transform.localPosition = Vector3.zero;
		notification.transform.localScale = Vector3.one;
	}
	
	private void pointsChanged(Controller controller) {
		// Group separators and no decimals, e.g. 12345 becomes 12,345 under an English culture.
		pointsText.text = controller.Points.ToString("#,##0");
	}
	
	private void distanceChanged(Controller controller) {
		// Same grouping with a metre suffix, e.g. 1500 becomes 1,500 m.
		distanceText.text = controller.Distance.ToString("#,##0 m");
	}
	
	private void achivementShow(Achivement achivement) {
		UIAchivementItem item	= ComponentUtils.Clone<UIAchivementItem>(achivementHint);
		item.achivement				= achivement;
		item.transform.parent		= transform;
		item.transform.localPosition = Vector3.zero;
		item.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Rebuilds the life icons from scratch and shows one fewer than lifeCount: with 3 lives it
	/// makes two icons at depths 10 and 11, and with 1 or fewer it makes none.
	/// </summary>
	private void updateLifes(Controller controller) {
		print("Lifes Changed");
		UISprite[] sprites = lifes.GetComponentsInChildren<UISprite>();
		// DestroyImmediate rather than Destroy, so the old icons are gone before Reposition lays
		// out the grid.
		foreach(UISprite sprite in sprites)
			DestroyImmediate(sprite.gameObject);
		
		for(int i = 0; i < controller.lifeCount - 1; ++i) {
			UISprite sprite = ComponentUtils.Clone<UISprite>(lifeSource);
			sprite.depth	= 10 + i;
			// The clone's scale is saved before reparenting and written back afterwards, since
			// setting the parent keeps the world transform and would change the local scale.
			Vector3 scale	= sprite.transform.localScale;
			sprite.transform.parent	= lifes.transform;
			sprite.transform.localPosition	= Vector3.zero;
			sprite.transform.localScale		= scale;
		}
		
		lifes.Reposition();
	}

	/// <summary>
	/// A null direction list counts as empty. Each direction spawns, under hintPosition, the hint
	/// prefab whose name matches the enum name; directions with no matching prefab are skipped. The
	/// text and info are stored either way, but the time scale changes only when at least one hint
	/// appeared.
	/// </summary>
	private void tutorial(TutorialInfo info) {
		bool showHint = false;
		foreach(FingerGestures.SwipeDirection direction in info.directions ?? new FingerGestures.SwipeDirection[0]) {
			GameObject prefab = ArrayUtils.FindByName(hints, direction.ToString());
			if(prefab) {
				GameObject hint = (GameObject)Instantiate(prefab);
				hint.transform.parent			= hintPosition;
				hint.transform.localPosition	= Vector3.zero;
				showHint = true;
			}
		}
		
		tutorialText.text = info.text;
		lastTutorialInfo = info;
		
		// Passes 0 to App.SetTimeScale; swipe later passes 1 to undo it.
		if(showHint)
			App.SetTimeScale(0,0.25f);
	}
	
	/// <summary>
	/// Only a swipe in one of the pending tutorial's directions ends the step. Other swipes, and
	/// any swipe with no pending step, do nothing.
	/// </summary>
	private void swipe(FingerGestures.SwipeDirection direction) {
		if(lastTutorialInfo != null && lastTutorialInfo.directions != null && System.Array.IndexOf(lastTutorialInfo.directions, direction) != -1) {
			App.SetTimeScale(1,0.25f);
			tutorialText.text	= string.Empty;
			lastTutorialInfo	= null;
		}
	}
	
	/// <summary>
	/// Losing focus, being paused by the system, or pressing Escape all open the pause panel.
	/// </summary>
	protected void OnApplicationFocus(bool focus) {
		if(!focus)
			UI.instance.ShowPanel(pause);
	}
	
	protected void OnApplicationPause(bool pauseed) {
		if(pauseed)
			UI.instance.ShowPanel(pause);
	}
	
	// Update is called once per frame
	protected void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
			UI.instance.ShowPanel(pause);
	}
}
