/*
 * Texture widget that loads a user's avatar through Social by userID and puts it on a material
 * obtained from Clone; userID must be set before LoadImage.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class UIAvatar : MonoBehaviour {
    public string userID;

    protected void Start () {
        useGUILayout = false;
    }

    public void LoadImage() {
        Social.instance.GetAvatar(userID, (Texture tex) => {
            UITexture uiTex = GetComponent<UITexture>();
            Material mat = uiTex.material.Clone();
            mat.mainTexture = tex;
            uiTex.material = mat;
        });
    }
}
