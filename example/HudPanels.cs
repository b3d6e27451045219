// The UI object's in-game panels (Game HUD, Pause, Finish, Comix), built in code as the Menu scene holds them.
using UnityEngine;

/// <summary>
/// Each call builds one panel under the UI object with the labels, sprites, buttons and item
/// prefabs its script reads; Pause, built after Game, wires the two up.
/// </summary>
public static class HudPanels {

    /// <summary>
    /// Builds the Game panel and fills the UIGameController fields it sets: score labels in the top
    /// corners, the tutorial line, swipe hints, the achievement popup and notification prefabs, the
    /// life grid and the balance bar. Objects created here with a null parent are root objects
    /// marked as assets, not children of the panel.
    /// </summary>
    public static UIGameController Game(Transform ui) {
        var panel = Panel("Game", ui);
        var t = panel.transform;
        var hud = panel.AddComponent<UIGameController>();
        hud.pointsText = Label(t, "Points", "", -300, 200);
        hud.distanceText = Label(t, "Distance", "", 300, 200);
        hud.tutorialText = Label(t, "Tutorial", "", 0, 100);
        // The order is Up, Down, Left, Right. Each hint is its own root asset, and HintPosition is
        // left as the panel's anchor at the centre.
        hud.hints = new[] { Hint("Up", Vector3.up), Hint("Down", Vector3.down), Hint("Left", Vector3.left), Hint("Right", Vector3.right) };
        hud.hintPosition = Node("HintPosition", t, 0, 0).transform;

        // The popup reuses the achievement item layout and fades over a duration of 3, longer than
        // the notification's 2.
        var popup = Node("AchievementPopup", null, 0, 0);
        Fade(popup, 3);
        hud.achivementHint = AchievementItem(popup);
        var note = Node("Notification", null, 0, 0);
        Fade(note, 2);
        var notification = note.AddComponent<UINotification>();
        notification.title = Label(note.transform, "Text", "", 0, 0);
        notification.sprite = Sprite(note.transform, "Image", "", -100, 0);
        // Make.Prefab marks the Notification object as an asset and hands back the same component.
        hud.notificationSource = Make.Prefab(notification);

        // The grid sits at (-300, 150), just below the points label at (-300, 200). Its cells are
        // 40 wide and the icons are scaled to 32, so neighbouring icons keep an 8-unit gap.
        hud.lifes = Node("Lifes", t, -300, 150).AddComponent<UIGrid>();
        hud.lifes.cellWidth = 40;
        hud.lifeSource = Sprite(null, "LifeIcon", "life", 0, 0);
        hud.lifeSource.transform.localScale = new Vector3(32, 32, 1);
        // The return value is dropped because Make.Prefab returns the component already stored in
        // lifeSource. Only the marking matters here.
        Make.Prefab(hud.lifeSource);
        // The two halves sit at x -5 and 5, on either side of the border line at x 0, all at y
        // -180.
        hud.balanceLeft = Sprite(t, "BalanceLeft", "bar", -5, -180);
        hud.balanceRight = Sprite(t, "BalanceRight", "bar", 5, -180);
        hud.borderLine = Sprite(t, "BorderLine", "border", 0, -180);
        return hud;
    }

    /// <summary>
    /// This must run after Game. Find looks for the UIGameController already under ui, and if there
    /// is none, hud is null and setting hud.pause throws.
    /// </summary>
    public static UIPause Pause(Transform ui) {
        var panel = Panel("Pause", ui);
        var pause = panel.AddComponent<UIPause>();
        Label(panel.transform, "Title", "Paused", 0, 150);
        Button(panel.transform, "Continue", 0, 0);
        Button(panel.transform, "Exit", 0, -80);
        var hud = Find<UIGameController>(ui);
        pause.game = hud;
        hud.pause = panel;
        return pause;
    }

    public static UIFinishController Finish(Transform ui) {
        var panel = Panel("Finish", ui);
        var t = panel.transform;
        var finish = panel.AddComponent<UIFinishController>();
        Label(t, "Title", "Game over", 0, 220);
        finish.scoresText = Label(t, "Score", "", 0, 160);
        finish.facebook = Button(t, "Share", 200, 160).GetComponent<UIButton>();
        finish.facebookClip = new AudioClip("share", 0.5f);
        finish.bonusClip = new AudioClip("countUp", 1f);
        finish.achivementClip = new AudioClip("achievement", 0.5f);
        finish.aplauseClip = new AudioClip("applause", 2f);
        // Achievements fill a row from (-200, 60) in cells 90 wide, while scores stack from (200,
        // 60) in rows 50 high.
        finish.achivementGrid = Node("Achievements", t, -200, 60).AddComponent<UIGrid>();
        finish.achivementGrid.cellWidth = 90;
        finish.achivementItemSource = AchievementItem(Node("AchievementItem", null, 0, 0));
        finish.scoreGrid = Node("Scores", t, 200, 60).AddComponent<UIGrid>();
        finish.scoreGrid.cellHeight = 50;
        finish.scoreItemSource = ScoreItem();
        finish.facebookConnect = Button(t, "Connect", 200, -120);
        finish.facebookInvite = Button(t, "Invite", 200, -180);
        Button(t, "Menu", -200, -200);
        Button(t, "Play", 0, -200);
        Button(t, "Shop", -100, -200);
        // The store is found, not built. MenuScene.BuildUI adds the Store panel under ui before it
        // calls this method.
        finish.store = Find<UIStore>(ui);
        return finish;
    }

    public static UIComix Comix(Transform ui) {
        var panel = Panel("Comix", ui);
        var comix = panel.AddComponent<UIComix>();
        Label(panel.transform, "Story", "Once upon a time a cat ran over the rooftops...", 0, -150);
        Button(panel.transform, "Skip", 300, -200);
        return comix;
    }

    // ---- item prefabs ----

    static UIAchivementItem AchievementItem(GameObject go) {
        // Lays out the item on the object it is given: the title above at y 20, the short title
        // below at y -20 and the icon to the left at x -60. It then marks the object as an asset.
        // Game uses it for the fading popup and Finish for a plain grid item.
        var item = go.AddComponent<UIAchivementItem>();
        item.title = Label(go.transform, "Title", "", 0, 20);
        item.shortTitle = Label(go.transform, "ShortTitle", "", 0, -20);
        item.icon = Sprite(go.transform, "Icon", "", -60, 0);
        return Make.Prefab(item);
    }

    /// <summary>
    /// The position label sits at x -160, just left of the avatar at -120, with the name centred
    /// and the score at 140. The avatar gets a fresh blank material named avatar.
    /// </summary>
    static UIScoreItem ScoreItem() {
        var go = Node("ScoreItem", null, 0, 0);
        var item = go.AddComponent<UIScoreItem>();
        item.avatar = Node("Avatar", go.transform, -120, 0).AddComponent<UITexture>();
        var material = new Material();
        material.name = "avatar";
        item.avatar.material = material;
        item.position = Label(go.transform, "Position", "", -160, 0);
        item.name = Label(go.transform, "Name", "", 0, 0);
        item.score = Label(go.transform, "Score", "", 140, 0);
        return Make.Prefab(item);
    }

    /// <summary>A swipe hint named after its direction: an arrow that moves that way and fades.</summary>
    static GameObject Hint(string direction, Vector3 way) {
        var go = Node(direction, null, 0, 0);
        var arrow = Node("Arrow", go.transform, 0, 0);
        var material = new Material();
        material.name = "arrow" + direction;
        arrow.AddComponent<MeshRenderer>().sharedMaterial = material;
        var hint = Fade(go, 1);
        // For Up this runs from (0, -0.1, 0) to (0, 0.1, 0), a path of 0.2 along the direction,
        // centred on the hint.
        hint.startOffset = way * -0.1f;
        hint.finishOffset = way * 0.1f;
        Host.MarkAsset(go);
        return go;
    }

    static UIHint Fade(GameObject go, float duration) {
        var hint = go.AddComponent<UIHint>();
        hint.duration = duration;
        // The alpha keys rise from 0 to 1 over the first fifth of the curve, hold until four
        // fifths and fall back to 0 at its end.
        hint.alpha = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.2f, 1), new Keyframe(0.8f, 1), new Keyframe(1, 0));
        return hint;
    }

    // ---- plain helpers ----

    static GameObject Panel(string name, Transform ui) {
        var go = Node(name, ui, 0, 0);
        go.AddComponent<UIPanel>();
        return go;
    }

    // Make's builders, on the GUI layer as every object of the panels is, at (x, y) on the panel.

    static GameObject Node(string name, Transform parent, float x, float y) {
        // Every panel object goes through here, so z is always 0 and the layer is always
        // Consts.GuiLayer.
        return Make.Node(name, parent, new Vector3(x, y, 0), Consts.GuiLayer);
    }

    static UILabel Label(Transform parent, string name, string text, float x, float y) {
        return Make.Label(parent, name, text, new Vector3(x, y, 0), Consts.GuiLayer);
    }

    static UISprite Sprite(Transform parent, string name, string sprite, float x, float y) {
        return Make.Sprite(parent, name, sprite, new Vector3(x, y, 0), Consts.GuiLayer);
    }

    /// <summary>A button named after the message it sends to its panel, with its caption.</summary>
    static GameObject Button(Transform parent, string name, float x, float y) {
        // Unlike Make.Button, the caption is a child object named Label, and its text is the
        // button's own name, so the Exit button reads Exit.
        var go = Node(name, parent, x, y);
        go.AddComponent<UIButton>();
        Label(go.transform, "Label", name, 0, 0);
        return go;
    }

    /// <summary>The first T under t, active or not.</summary>
    static T Find<T>(Transform t) where T : Component {
        // Searches depth-first in child order: each child is tested, then its whole subtree,
        // before the next sibling. The first hit wins, and null comes back when nothing matches.
        // The if tests use Unity's conversion of a component to bool.
        foreach (Transform child in t) {
            T found = child.GetComponent<T>();
            if (!found) {
                found = Find<T>(child);
            }
            if (found) {
                return found;
            }
        }
        return null;
    }
}
