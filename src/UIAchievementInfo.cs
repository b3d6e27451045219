/*
 * One row of the achievements list, showing an achievement's title, a description, its remote
 * image and avatars of the users listed for it. UpdateItem rebuilds the whole row from info on
 * every call, so UIAchievements can call it again after friends are filled in.
 */
using UnityEngine;

public class UIAchievementInfo : MonoBehaviour {
    public Social.AchievementInfo info;

    public UILabel title;
    public UILabel description;
    public UITexture image;
    public UITable grid;
    public UIAvatar avatarSource;

    public UISprite award;

    Achivement achievement;

	protected void Start () {
		useGUILayout = false;
	}

    public void UpdateItem() {
        title.text = info.title;
        // A description from the App achievement matching the url takes precedence over
        // info.description.
        Achivement achive = App.instance.GetAchievement(info.url);
        if(achive) {
            description.text = achive.target;
        } else {
            description.text = info.description;
        }
        // The award is hidden first and shown again only if the current user's id appears in
        // info.users.
        award.gameObject.SetActiveRecursively(false);

        // The texture arrives through a callback and is set on a material obtained from Clone of
        // the current one, which then replaces the widget's material.
        Social.instance.GetTexture(info.imageUrl, (Texture tex) => {
            Material mat = image.material.Clone();
            mat.mainTexture = tex;
            image.material = mat;
        });
        // Old avatars are destroyed immediately so the rebuild starts from an empty grid.
        foreach(UIAvatar avatar in grid.GetComponentsInChildren<UIAvatar>()) {
            DestroyImmediate(avatar.gameObject);
        }

        int index = 0;
        foreach(string userId in info.users) {
            // At most 13 avatars are created (indices 0 to 12), but every user is still checked
            // for the award.
            if(index < 13) {
                UIAvatar avatar = avatarSource.Clone();
                // Scale is read before reparenting and written back after it.
                Vector3 scale = avatar.transform.localScale;
                avatar.userID = userId;
                avatar.transform.parent = grid.transform;
                avatar.transform.localPosition = Vector3.zero;
                avatar.transform.localScale = scale;
                avatar.transform.localEulerAngles = new Vector3(0, 0, Random.Range(-5f, 5f));
                avatar.LoadImage();
            }
            if(userId == Social.instance.meID) {
                award.gameObject.SetActiveRecursively(true);
            }
            index++;
        }
        grid.Reposition();
    }
}
