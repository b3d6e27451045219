/*
 * Finish-screen item that copies an Achivement's title, short title and image name into its
 * widgets on Start; achivement must be assigned before then.
 */
using UnityEngine;

public class UIAchivementItem : MonoBehaviour {
    public UILabel title;
    public UILabel shortTitle;
    public UISprite icon;

    public Achivement achivement;

    protected void Start() {
        if(title) {
            title.text =  achivement.title;
        }
        if(shortTitle) {
            shortTitle.text = achivement.shortTitle;
        }

        icon.spriteName = achivement.image.name;
    }
}
