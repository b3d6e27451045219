/*
 * Persistent UI singleton that switches between panel GameObjects, fades a black curtain across
 * scene loads and reacts to game events broadcast through Messenger. Awake keeps the first
 * instance alive across scenes and destroys any later one, so other classes reach it through
 * UI.instance. ShowPanel activates only the matching entry of panels and sends Deactivate and
 * Activate messages to the outgoing and incoming panel; this is how the other panels get their
 * Activate calls. LoadLevel fades the curtain in before loading, and OnLevelWasLoaded fades it
 * out. Banner visibility combines a flag with App.instance.HideAds and calls MoPub to show or
 * remove the banner.
 */
using UnityEngine;
using System.Collections;

public class UI : MonoBehaviour {
    /// <summary>
    /// Set by the first Awake; later copies destroy themselves.
    /// </summary>
    public static UI instance;
    
    /// <summary>
    /// Reused dialog panels that Quest and Message fill in before showing.
    /// </summary>
    public UIQuestion quest;
    public UIMessage message;
    /// <summary>
    /// Full-screen sprite faded by showCurtain and hideCurtain; Awake turns it on so the app starts
    /// covered, and Start fades it away.
    /// </summary>
    public UISprite curtain;


	/// <summary>
	/// Every panel ShowPanel can switch; each one not selected is deactivated on every switch.
	/// </summary>
	public GameObject[] panels;
	public GameObject initialPanel;
	/// <summary>
	/// Panel shown last: it receives Deactivate before the next one is shown, and Quest and Message
	/// store it as prev.
	/// </summary>
	GameObject currentPanel;
	
	public GameObject game;
	
	public GameObject mainMenu;

	public UIRate rate;
    public UIFacebookConnection facebookConnection;


    public UIFinishController finish;

    /// <summary>
    /// Changed only through BannerVisibility, so that each change triggers updateBannerVisibility.
    /// </summary>
    private bool _bannerVisibility;

	protected void Awake () {
        // Unity's implicit bool treats an unset or destroyed instance as false.
        if(!instance) {
            useGUILayout = false;
            instance = this;
            curtain.active = true;
            DontDestroyOnLoad(gameObject);
        } else {
            // A second UI, for example one from a reloaded scene, removes itself at once so the
            // persistent one keeps handling events.
            DestroyImmediate(gameObject);
        }
	}

	protected void Start () {
                updateHideAds();

                Social social = Social.instance;
		Application.targetFrameRate = 60;
		// Picks the first panel. The Facebook prompt comes first, unless auto-connect is on, until
		// it has been shown five times (UIFacebookConnection.Activate raises the count). Otherwise
		// the rate panel shows on exactly the eighth launch, and initialPanel shows in every other
		// case.
		if(!App.FacebookAutoConnect && App.FacebookInviteCount < 5) {
			ShowPanel(facebookConnection);
		} else if(App.LaunchCount == 8) {
			ShowPanel(rate);
		} else {
			ShowPanel(initialPanel);
		}

        if(App.FacebookAutoConnect) {
            Social.instance.Login();
        }

		Screen.sleepTimeout = 180;
		setupQuality();
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
        
        // Fades out, over half a second, the curtain that Awake turned on.
        StartCoroutine(hideCurtain(0.5f));
	}
    /// <summary>
    /// Handlers are added here and removed with the same delegates in OnDisable, so the static
    /// Messenger keeps no handler of a disabled UI.
    /// </summary>
    protected void OnEnable() {
        Messenger<Controller>.AddListener("ControllerStart", controllerStart);
        Messenger<Controller>.AddListener("ControllerFail", controllerFail);
        Messenger<Controller>.AddListener("ControllerFinish", controllerFinish);
        Messenger<string>.AddListener("Hint", Hint);
        Messenger<string>.AddListener("notification", notification);
        Messenger.AddListener("GameStart", gameStart);
        Messenger.AddListener("OnMainMenu", onMainMenu);
        Messenger.AddListener("OnGameFinish", onFinish);
        Messenger.AddListener("AppHideAdsChanged", updateHideAds);
    }

    protected void OnDisable() {
        Messenger<Controller>.RemoveListener("ControllerStart", controllerStart);
        Messenger<Controller>.RemoveListener("ControllerFail", controllerFail);
        Messenger<Controller>.RemoveListener("ControllerFinish", controllerFinish);
        Messenger<string>.RemoveListener("Hint", Hint);
        Messenger<string>.RemoveListener("notification", notification);
        Messenger.RemoveListener("GameStart", gameStart);
        Messenger.RemoveListener("OnMainMenu", onMainMenu);
        Messenger.RemoveListener("OnGameFinish", onFinish);
        Messenger.RemoveListener("AppHideAdsChanged", updateHideAds);
    }
    protected void Update() {
        // Forces a garbage collection every 30th frame, about twice a second at the 60 fps target
        // set in Start.
        if(Time.frameCount % 30 == 0) {
            System.GC.Collect();
        }
    }

    protected void OnApplicationQuit() {
        PlayerPrefs.Save();
    }

    protected void OnApplicationPause(bool pause) {
        if(pause) {
            Screen.sleepTimeout = 180;
        } else {
            Screen.sleepTimeout = 15;
        }
    }
    protected void OnApplicationFocus(bool focus) {
        if(!focus) {
            Screen.sleepTimeout = 180;
        } else {
            Screen.sleepTimeout = 15;
        }
    }

    public void ShowPanel(Component comp) {
        ShowPanel(comp.gameObject);
    }
    /// <summary>
    /// Checks every panel name. If several panels share the name, each is shown in turn and the
    /// last one stays current; an unknown name changes nothing.
    /// </summary>
    public void ShowPanel(string panelName) {
        foreach(GameObject panel in panels) {
            if(panel.name == panelName) {
                ShowPanel(panel);
            }
        }
    }
    /// <summary>
    /// Passing null, or a GameObject not in panels, deactivates all panels. DontRequireReceiver
    /// lets panels without Activate or Deactivate methods be switched without errors.
    /// </summary>
    public void ShowPanel(GameObject panel) {
        if(currentPanel) {
            currentPanel.SendMessage("Deactivate", SendMessageOptions.DontRequireReceiver);
        }
        currentPanel = panel;
        foreach(GameObject pa in panels) {
            NGUITools.SetActive(pa, pa == currentPanel);
        }
        if(currentPanel) {
            currentPanel.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
        }
    }


    /// <summary>
    /// prev must be read before ShowPanel replaces currentPanel, so the dialog keeps the panel it
    /// was opened from; handler is stored for the bool answer.
    /// </summary>
    public void Quest(string title, string text, System.Action<bool> handler) {
        quest.text.text = text;
        quest.title.text = title;
        quest.prev = currentPanel;
        quest.handler = handler;
        ShowPanel(quest);
    }
    public void Message(string title, string text, System.Action handler) {
        message.text.text = text;
        message.title.text = title;
        message.prev = currentPanel;
        message.handler = handler;
        ShowPanel(message);
    }

    public void Hint(string message) {

    }
    /// <summary>
    /// Text sent as a notification shows in the message dialog with an empty title and no handler.
    /// </summary>
    private void notification(string text) {
        Message(string.Empty, text, null);
    }

    private void controllerStart(Controller controller) {
        ShowPanel(game);
    }
    private void controllerFail(Controller controller) {
        print("controllerFail");
        // ShowPanel runs first so the finish panel is active before Initialize starts its
        // coroutine; Unity cannot start a coroutine on an inactive GameObject.
        ShowPanel(finish.gameObject);
        finish.Initialize(controller);
    }
    private void controllerFinish(Controller controller) {
        ShowPanel(finish.gameObject);
        finish.Initialize(controller);
    }


	/// <summary>
	/// Screens at least 1024 pixels wide with under 200 dpi cap shader LOD at 200, and all others
	/// get 300. For example, 1024 wide at 132 dpi gives 200, while 2048 wide at 264 dpi gives 300.
	/// </summary>
	private void setupQuality() {
		int qsMaterialLOD = 300;
		
		if(Screen.width >= 1024 && Screen.dpi < 200) {
			print("Tablet screensize!!!!!!!!!!!!!!!!");
			qsMaterialLOD = 200;
		}		  

		Shader.globalMaximumLOD = qsMaterialLOD;
	}

	public void LoadMainMenu() {
        StartCoroutine(loadMainMenu());
	}
    /// <summary>
    /// Resets timeScale to 1 because the curtain fade advances by scaled Time.deltaTime and would
    /// stall at 0. It then shows the main menu panel, waits one frame and starts the fade-and-load
    /// of the Menu scene.
    /// </summary>
    private IEnumerator loadMainMenu() {
        Time.timeScale = 1;
        instance.ShowPanel(mainMenu);
        yield return 0;
        LoadLevel("Menu");
    }

    private void onMainMenu() {
        instance.ShowPanel(mainMenu);
    }
    private void onFinish() {
        instance.ShowPanel(finish);
    }
    private void gameStart() {
        instance.ShowPanel(game);
    }

    public bool BannerVisibility {
        get {
            return _bannerVisibility;
        }
        // Setting the same value again does nothing; a change shows or removes the banner.
        set {
            if(_bannerVisibility != value) {
                _bannerVisibility = value;
                updateBannerVisibility();
            }
        }
    }
    private void updateBannerVisibility() {
        // The banner is shown only when it is wanted and ads are not hidden; in every other case
        // any existing banner is removed.
        if(_bannerVisibility && !App.instance.HideAds) {
            print("mopub show banner updateBannerVisibility");
            MoPub.showMopubBanner();
        } else {
            print("mopub remove banner");
            if(MoPub.isBanner) {
                MoPub.removeBanner();
            }
        }
    }
    /// <summary>
    /// Called from Start and on AppHideAdsChanged, so a HideAds change applies to the current
    /// banner.
    /// </summary>
    private void updateHideAds() {
        updateBannerVisibility();
    }
    /// <summary>
    /// Both static helpers do nothing while App.instance.HideAds is set.
    /// </summary>
    public static void showFullPageBanner() {
        if(!App.instance.HideAds) {
            print("Show FullPage Banner");
            MoPub.showMopubFullPageBanner();
        }
    }
    public static void loadFullPageBanner() {
        if(!App.instance.HideAds) {
            print("Show FullPage Banner");
            MoPub.loadFullPageBanner();
        }
    }

    public void LoadLevel(string sceneName) {
        StartCoroutine(loadScene(sceneName));
    }
    /// <summary>
    /// Waits until the curtain reaches full black before loading, so the scene switch happens under
    /// it.
    /// </summary>
    private IEnumerator loadScene(string sceneName) {
        yield return StartCoroutine(showCurtain(0.5f));
        Application.LoadLevel(sceneName);
    }
    /// <summary>
    /// Unity calls this after each scene load; it fades out only while the curtain is still active.
    /// </summary>
    private IEnumerator OnLevelWasLoaded(int level) {
        if(curtain.gameObject.active) {
            yield return StartCoroutine(hideCurtain(0.5f));
        }
    }
    /// <summary>
    /// Ramps alpha from 0 to 1 by scaled deltaTime, and Color.Lerp clamps t so the last step lands
    /// on opaque. With duration 0.5 and 0.1 s frames, alpha runs 0.2, 0.4, up to 1.0 after five
    /// frames.
    /// </summary>
    private IEnumerator showCurtain(float duration) {
        this.curtain.gameObject.active = true;
        Color start = Color.clear;
        Color end = new Color(0, 0, 0, 1);
        float time = 0;
        while(time < duration) {
            time += Time.deltaTime;
            curtain.color = Color.Lerp(start, end, time / duration);
            yield return 0;
        }
    }
    private IEnumerator hideCurtain(float duration) {
        // Starts from the current color, so an interrupted fade-in fades out from where it
        // stopped; the final deactivation is what OnLevelWasLoaded checks.
        Color start = curtain.color;
        Color end = new Color(0, 0, 0, 0);

        float time = 0;
        while(time < duration) {
            time += Time.deltaTime;
            curtain.color = Color.Lerp(start, end, time / duration);
            yield return 0;
        }
        curtain.gameObject.active = false;
    }

}
