/*
 * Panel listing achievements. On Activate it fetches the list through Social once, builds one
 * UIAchievementInfo row per entry from itemSource, then asks Social to fill in friends and
 * refreshes every row when that finishes. Later activations reuse the cached array and only
 * refresh friends. Back, which the Escape key also triggers, Invite and Scores handle navigation.
 */
using UnityEngine;

public class UIAchievements : MonoBehaviour {
    public UIAchievementInfo itemSource;
    public UIGrid grid;
    public UIScores scores;
    public GameObject back;

    /// <summary>
    /// Null until the first GetAchievements callback; once set, later activations skip the fetch.
    /// </summary>
    Social.AchievementInfo[] achives;

    protected void Start () {
        useGUILayout = false;
    }

    protected void Activate() {
        fillAchievements();
    }

    void fillAchievements() {
        if(achives == null) {
            Social.instance.GetAchievements((Social.AchievementInfo[] achivesArray) => {
                achives = achivesArray;

                // Rows left from an earlier build are removed before the new ones are added.
                foreach(UIAchievementInfo item in GetComponentsInChildren<UIAchievementInfo>()) {
                    DestroyImmediate(item.gameObject);
                }
                int index = 0;
                foreach(Social.AchievementInfo achive in achives) {
                    UIAchievementInfo item = itemSource.Clone();
                    // Zero-padded names such as 000Item and 001Item sort by name in the same order
                    // as the list.
                    item.gameObject.name = string.Format("{0:000}Item", index++);
                    item.info = achive;
                    item.transform.parent = grid.transform;
                    item.transform.localPosition = Vector3.zero;
                    item.transform.localScale = Vector3.one;
                    item.transform.localRotation = Quaternion.identity;
                    item.UpdateItem();
                }
                grid.Reposition();
                Social.instance.FillAchievementsFriends("me", achives, () => {
                    foreach(UIAchievementInfo item in GetComponentsInChildren<UIAchievementInfo>()) {
                        item.UpdateItem();
                    }
                });
            });
        } else {
            // Cached case: only friend data is refreshed, and every existing row is redrawn when
            // it arrives.
            Social.instance.FillAchievementsFriends("me", achives, () => {
                foreach(UIAchievementInfo item in GetComponentsInChildren<UIAchievementInfo>()) {
                    item.UpdateItem();
                }
            });
        }
        grid.Reposition();
    }

    public void Back() {
        UI.instance.ShowPanel(back);
    }
    public void Invite() {
        Social.instance.InviteFriends();
    }
    public void Scores() {
        // Scores is given this panel's own back target, so both panels return to the same place.
        scores.back = back;
        UI.instance.ShowPanel(scores.gameObject);
    }
    protected void Update() {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            Back();
        }
    }
}
