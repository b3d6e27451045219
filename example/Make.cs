// Small builders shared by the scenes built in code (Menu, Video, Game and the in-game panels): nodes,
// NGUI widgets, prefabs and blank placeholder assets.
using UnityEngine;

public static class Make {

    /// <summary>A child object at the parent's origin (a root when parent is null).</summary>
    public static GameObject Node(string name, Transform parent) {
        return Node(name, parent, Vector3.zero);
    }

    /// <summary>A child object at that local position, unrotated and unscaled, on that layer
    /// (a root when parent is null).</summary>
    public static GameObject Node(string name, Transform parent, Vector3 position, int layer = 0) {
        var go = new GameObject(name);
        go.layer = layer;
        go.transform.parent = parent;
        go.transform.localPosition = position;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }

    public static T Add<T>(string name, Transform parent) where T : Component {
        return Add<T>(name, parent, Vector3.zero);
    }

    public static T Add<T>(string name, Transform parent, Vector3 position, int layer = 0) where T : Component {
        return Node(name, parent, position, layer).AddComponent<T>();
    }

    public static UILabel Label(Transform parent, string name, string text) {
        return Label(parent, name, text, Vector3.zero);
    }

    public static UILabel Label(Transform parent, string name, string text, Vector3 position, int layer = 0) {
        var label = Add<UILabel>(name, parent, position, layer);
        label.text = text;
        return label;
    }

    /// <summary>A button with its caption on the same object.</summary>
    public static UIButton Button(Transform parent, string name, string caption) {
        var button = Add<UIButton>(name, parent);
        button.gameObject.AddComponent<UILabel>().text = caption;
        return button;
    }

    public static UISprite Sprite(Transform parent, string name, string spriteName) {
        return Sprite(parent, name, spriteName, Vector3.zero);
    }

    public static UISprite Sprite(Transform parent, string name, string spriteName, Vector3 position, int layer = 0) {
        var sprite = Add<UISprite>(name, parent, position, layer);
        sprite.spriteName = spriteName;
        return sprite;
    }

    public static UITexture Texture(Transform parent, string name, string material) {
        var texture = Add<UITexture>(name, parent);
        texture.material = Mat(material);
        return texture;
    }

    /// <summary>A model: an object drawn with a blank material of that name.</summary>
    public static GameObject Model(string name, string material) {
        var go = new GameObject(name);
        go.AddComponent<MeshRenderer>().sharedMaterial = Mat(material);
        return go;
    }

    public static T Prefab<T>(T component) where T : Component {
        Host.MarkAsset(component.gameObject);
        return component;
    }

    public static GameObject Prefab(GameObject go) {
        Host.MarkAsset(go);
        return go;
    }

    /// <summary>A blank sound of that length in seconds.</summary>
    public static AudioClip Clip(string name, float length = 0.5f) {
        return new AudioClip(name, length);
    }

    public static Material Mat(string name) {
        var material = new Material();
        material.name = name;
        return material;
    }

    public static Texture2D Tex(string name) {
        var texture = new Texture2D(64, 64);
        texture.name = name;
        return texture;
    }
}
