// The Video scene: the intro cut-scene, built in code as the scene holds it.
using UnityEngine;

/// <summary>
/// UIVideoScene shows the Comix panel; a camera with LookAt moves through its frames while the
/// comic rig plays its clip, and loads Game when the clip ends (Skip on the panel does it sooner).
/// </summary>
public static class VideoScene {

    public const float ClipLength = 2.5f;

    public static void Build() {
        new GameObject("UIVideoScene").AddComponent<UIVideoScene>();

        var rig = new GameObject("Comix");
        var animation = rig.AddComponent<Animation>();
        var clip = new AnimationClip("comix", ClipLength, WrapMode.Once);
        animation.AddClip(clip, clip.name);

        var camera = new GameObject("Video Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var look = camera.AddComponent<LookAt>();
        look.targetAnimation = animation;
        look.clip = clip;
        look.frames = new LookAt.CameraInfo[3];
        for (int i = 0; i < look.frames.Length; i++) {
            var page = Make.Node("Page" + (i + 1), rig.transform, new Vector3(i * 4, 0, 0));
            page.AddComponent<MeshRenderer>().sharedMaterial = Page(i + 1);
            var info = new LookAt.CameraInfo();
            info.startTime = i * ClipLength / look.frames.Length;
            info.target = page.transform;
            info.pos = Make.Node("Shot" + (i + 1), rig.transform, new Vector3(i * 4, 0.5f, -3)).transform;
            look.frames[i] = info;
        }
    }

    static Material Page(int number) {
        var material = new Material();
        material.name = "comixPage" + number;
        var texture = new Texture2D(512, 512);
        texture.name = "comix" + number;
        material.mainTexture = texture;
        return material;
    }
}
