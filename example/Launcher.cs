// Starts the game as a phone does: the scenes registered, the prefs file named, the Menu loaded
// and the app brought into focus.
using UnityEngine;

public static class Launcher {

    /// <summary>prefsFile: where PlayerPrefs are kept (null keeps them in memory).</summary>
    public static void Start(string prefsFile) {
        Host.RegisterScene("Menu", MenuScene.Build);
        Host.RegisterScene("Video", VideoScene.Build);
        Host.RegisterScene("Game", GameScene.Build);
        Host.PrefsFile = prefsFile;
        Application.LoadLevel("Menu");
        Host.Frame();
        Host.SendToAll("OnApplicationFocus", true);
    }
}
