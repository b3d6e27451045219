/*
 * End-of-run panel. UI shows it when a controller fails or finishes, which sends Activate
 * (analytics, Facebook buttons, full-page ad pacing), and then calls Initialize. Initialize runs
 * animateFinish, which computes the score from the controller, stores and posts the best score,
 * adds completed achievements one by one and counts the score label up. It then decides whether to
 * offer the publish button and reports the score. UpdateScores rebuilds the friends' score list
 * when posting finishes or the user logs in, and picks between the connect and invite prompts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIFinishController : MonoBehaviour {
    public UIScores scoresPanel;
    public UILabel scoresText;

    public UIButton facebook;
    public AudioClip facebookClip;

    public UIGrid achivementGrid;
    public UIAchivementItem achivementItemSource;

    public UIScoreItem scoreItemSource;
    public UIGrid scoreGrid;
    

    public AudioClip bonusClip;
    public AudioClip achivementClip;
    public AudioClip aplauseClip;

    public UIStore store;

    public GameObject facebookConnect;
    public GameObject facebookInvite;

    /// <summary>
    /// Filled by animateFinish from the controller that ended the run.
    /// </summary>
    int distance;
    int bonuses;
    int scores;
    int coins;

    /// <summary>
    /// Achievements completed in the last run; PublishScore posts each one.
    /// </summary>
    Achivement[] completed;
	
	protected void Start () {
		useGUILayout = false;
	}

	public void Activate() {
        Google.analytics.logPageView("Game Finish");

        facebook.gameObject.SetActiveRecursively(false);
        facebookConnect.SetActiveRecursively(!Social.instance.IsSessionValid());
        facebookInvite.SetActiveRecursively(false);



        // The death count paces full-page ads: every 3rd death shows one and every 2nd loads one.
        // Deaths 2 and 4 load, 3 shows, and 6 does both, showing first.
        App.numberOfDeath++;

        print("Die " + App.numberOfDeath);

        if(App.numberOfDeath % 3 == 0) {
            print("Die 3 times");
            UI.showFullPageBanner();
        }
        if(App.numberOfDeath % 2 == 0) {
            print("Die 2 times");
            UI.loadFullPageBanner();
        }

        System.GC.Collect();
    }

    public void Initialize(Controller controller) {
        StartCoroutine(animateFinish(controller));
    }
    void OnEnable() {
        // Subscribed only while enabled, so scores refresh on login only while this panel is
        // active.
        Social.logedIn += logedIn;
    }
    void OnDisable() {
        Social.logedIn -= logedIn;
    }

    void logedIn(object sender, EventArgs args) {
        UpdateScores();
    }
    private IEnumerator animateFinish(Controller controller) {
        // Distance and points are rounded, then summed: 1234.6 and 50.4 give 1235 + 50 = 1285.
        distance = Mathf.RoundToInt(controller.Distance);
        bonuses = Mathf.RoundToInt(controller.Points);

        int oldScores = PlayerPrefs.GetInt("scores");

        scores =  distance + bonuses;
        coins = controller.Coins;
        completed = controller.GetCompleted();


        // Only the best score is saved and posted. With 2000 stored and a run of 1285, 2000 is
        // saved and posted, while the label still counts up to 1285.
        PlayerPrefs.SetInt("scores", Mathf.Max(scores, oldScores));
        PlayerPrefs.Save();
        Social.instance.PostScore(Mathf.Max(scores, oldScores), (bool res) => {
            UpdateScores();
        });

        facebook.gameObject.SetActiveRecursively(false);

        scoresText.text = 0.ToString("###0");

        foreach(UIAchivementItem item in achivementGrid.GetComponentsInChildren<UIAchivementItem>()) {
            Destroy(item.gameObject);
        }
        // Destroy takes effect at the end of the frame, so one frame passes before new items go
        // into the grid.
        yield return 0;
        yield return StartCoroutine(animateAchivements(completed, 0.5f));

        SfxQueue.PlayClipAtPoint(aplauseClip, Vector3.zero);
        yield return StartCoroutine(animateValue(scoresText, scores, "{0:###0}", 1));
        yield return new WaitForSeconds(0.33f);

        // The publish button appears only with a valid session and at least one completed
        // achievement.
        if(Social.instance.IsSessionValid() && completed.Length > 0) {
            SfxQueue.PlayClipAtPoint(achivementClip, Vector3.zero);
            facebook.gameObject.SetActiveRecursively(true);
        } else {
            facebook.gameObject.SetActiveRecursively(false);
        }
        sendScore(scores);

        Swarm.submitScore(scores);
    }

    void sendScore(int score) {
        // The buckets are half-open, so exactly one range event fires for any non-negative score;
        // 2000, for example, logs 2000-3000. A negative score logs only the raw value.
        if(score >= 0 && score < 200) {
            Google.analytics.logEventAction("Game Finish Score 0-200");
        }
        if(score >= 200 && score < 500) {
            Google.analytics.logEventAction("Game Finish Score 200-500");
        }
        if(score >= 500 && score < 1000) {
            Google.analytics.logEventAction("Game Finish Score 500-1000");
        }
        if(score >= 1000 && score < 2000) {
            Google.analytics.logEventAction("Game Finish Score 1000-2000");
        }

        if(score >= 2000 && score < 3000) {
            Google.analytics.logEventAction("Game Finish Score 2000-3000");
        }
        if(score >= 3000 && score < 4000) {
            Google.analytics.logEventAction("Game Finish Score 3000-4000");
        }
        if(score >= 4000 && score < 5000) {
            Google.analytics.logEventAction("Game Finish Score 4000-5000");
        }
        if(score >= 5000 && score < 7000) {
            Google.analytics.logEventAction("Game Finish Score 5000-7000");
        }
        if(score >= 7000) {
            Google.analytics.logEventAction("Game Finish Score over 7000");
        }

        Google.analytics.logEventAction("Game Finish Score", score);
    }

    private IEnumerator animateValue(UILabel label, int value, string pattern, float duration) {
        SfxQueue.PlayClipAtPoint(bonusClip, Vector3.zero);
        float time = 0;
        while(time < duration) {
            // The lerped float is formatted with ###0, which rounds it; the line after the loop
            // writes the exact value, because the loop can end before t reaches 1.
            label.text = string.Format(pattern, Mathf.Lerp(0, value, time / duration));
            time += Time.deltaTime;
            yield return 0;
        }
        label.text = string.Format(pattern, value);
    }
    /// <summary>
    /// Adds one item per interval, each tilted by a random angle within ±5 degrees and placed in
    /// the grid at once.
    /// </summary>
    private IEnumerator animateAchivements(Achivement[] completed, float interval) {
        foreach(Achivement achive in completed) {
            SfxQueue.PlayClipAtPoint(achivementClip, Vector3.zero);

            UIAchivementItem item = achivementItemSource.Clone();
            item.achivement = achive;
            item.transform.parent = achivementGrid.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.transform.localRotation = Quaternion.identity;
            item.transform.eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(-5f, 5f));
            achivementGrid.Reposition();

            Google.analytics.logEventAction("Achivment " + achive.name);

            yield return new WaitForSeconds(interval);
        }
    }

    public void Menu() {
        Google.analytics.logButtonEvent("Game Finish Menu");
        UI.instance.LoadMainMenu();
    }
    public void Play() {
        Google.analytics.logButtonEvent("Game Finish Play");
        UI.instance.LoadLevel("Game");
    }
    public void Shop() {
        Google.analytics.logButtonEvent("Game Finish Shop");
        store.back = gameObject;
        UI.instance.ShowPanel(store);
    }

    string getReportText() {
        return "simple text for test";
    }
    /// <summary>
    /// Posts every completed achievement by url, then hides the publish button.
    /// </summary>
    public void PublishScore() {
        Google.analytics.logButtonEvent("Game Finish PublishScore");
        foreach(Achivement achive in completed) {
            Social.instance.PostAchivement(achive.url);
        }
        facebook.gameObject.SetActiveRecursively(false);
        Sfx.PlayClipAtPoint(facebookClip, Vector3.zero);
    }

    /// <summary>
    /// Clears the rows, moves the grid back to local y 215, then rebuilds the rows in the score
    /// callback. Afterwards the connect prompt shows without a session, and the invite prompt shows
    /// when there are fewer than three scores.
    /// </summary>
    protected void UpdateScores() {
        foreach(UIScoreItem item in scoreGrid.GetComponentsInChildren<UIScoreItem>()) {
            DestroyImmediate(item.gameObject);
        }
        scoreGrid.transform.localPosition = new Vector3(0, 215, 0);
        Social.instance.GetAppScores((ICollection<Social.ScoreInfo> scores) => {
            int index = 0;
            foreach(Social.ScoreInfo score in scores) {
                UIScoreItem item = scoreItemSource.Clone();
                item.gameObject.name = string.Format("{0:000}Item", index++);
                item.info = score;
                item.transform.parent = scoreGrid.transform;
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
                item.transform.localRotation = Quaternion.identity;
                item.UpdateItem();
            }
            scoreGrid.Reposition();

            facebookConnect.SetActiveRecursively(false);
            facebookInvite.SetActiveRecursively(false);


            if(!Social.instance.IsSessionValid()) {
                facebookConnect.SetActiveRecursively(true);
            } else if(scores.Count < 3) {
                facebookInvite.SetActiveRecursively(true);
            }
        });
    }

    public void ConnectFacebook() {
        // Setting FacebookAutoConnect makes UI.Start log in on later launches; the login event
        // then reaches UpdateScores through logedIn.
        App.FacebookAutoConnect = true;
        Google.analytics.logButtonEvent("Game Finish ConnectFacebook");
        facebookConnect.SetActiveRecursively(false);
        Social.instance.Login();
        
    }
    public void InviteFriends() {
        Google.analytics.logButtonEvent("Game Finish InviteFriends");
        facebookInvite.SetActiveRecursively(false);
        Social.instance.InviteFriends();
    }
}
