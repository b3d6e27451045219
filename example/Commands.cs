// The typed commands of the example (and of the tests): each one acts as the player or the phone
// would, and answers what it prints.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Commands {

    /// <summary>
    /// Returned for any line that matches no command, and for a key command whose frame count is
    /// not a whole number.
    /// </summary>
    public const string Usage = "commands: frames N | send <object path> <message> [argument] | swipe up|down|left|right"
        + " | key <KeyCode> [frames] | tilt <y> | focus true|false | pause true|false | show | quit";

    /// <summary>
    /// Words are split on spaces with empty entries dropped, so "  frames   3 " runs as frames 3.
    /// Each command checks for its exact word count and parsable arguments, in order, and the first
    /// match returns. An empty line gives the command "", which matches nothing and returns Usage.
    /// </summary>
    public static string Run(string line) {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        int count;
        bool state;
        float value;
        if (command == "frames" && words.Length == 2 && int.TryParse(words[1], out count)) {
            Host.Frames(count);
            return "";
        }
        if (command == "send" && words.Length >= 3) {
            // The words after the message are joined back with single spaces, so "send UI/Box Say
            // hello   world" passes "hello world". With exactly three words the argument stays
            // null and the message is sent without one.
            string argument = words.Length > 3 ? string.Join(" ", words, 3, words.Length - 3) : null;
            return Send(words[1], words[2], argument);
        }
        if (command == "swipe" && words.Length == 2 && Directions.ContainsKey(words[1])) {
            Drag(Directions[words[1]]);
            return "";
        }
        KeyCode key;
        // The key name is parsed ignoring case, so "space" and "Space" name the same KeyCode.
        if (command == "key" && (words.Length == 2 || words.Length == 3) && Enum.TryParse(words[1], true, out key)) {
            count = 1;
            if (words.Length == 3 && !int.TryParse(words[2], out count)) {
                return Usage;
            }
            // The key is held down for count frames, then released, and one more frame runs with
            // it up.
            Host.SetKey(key, true);
            Host.Frames(count);
            Host.SetKey(key, false);
            Host.Frame();
            return "";
        }
        // The value is read with the invariant culture, so "0.5" parses on any machine locale.
        // Only the y axis is set; x and z are zero.
        if (command == "tilt" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value)) {
            Host.Acceleration = new Vector3(0, value, 0);
            return "";
        }
        if ((command == "focus" || command == "pause") && words.Length == 2 && bool.TryParse(words[1], out state)) {
            Host.SendToAll(command == "focus" ? "OnApplicationFocus" : "OnApplicationPause", state);
            return "";
        }
        if (command == "show" && words.Length == 1) {
            return Show();
        }
        if (command == "quit" && words.Length == 1) {
            Application.Quit();
            return "";
        }
        return Usage;
    }

    /// <summary>
    /// Screen directions for swipe, where up is +y.
    /// </summary>
    static readonly Dictionary<string, Vector2> Directions = new Dictionary<string, Vector2> {
        { "up", Vector2.up }, { "down", -Vector2.up }, { "left", -Vector2.right }, { "right", Vector2.right },
    };

    /// <summary>The press NGUI would deliver: the message, with its argument, to the object at the path.</summary>
    static string Send(string path, string message, string argument) {
        // Find gives null for an inactive end object as well as for a missing one, so both cases
        // are reported here.
        GameObject target = Find(path);
        if (!target) {
            return "no active object at " + path;
        }
        if (argument == null) {
            target.SendMessage(message);
        } else {
            // The text argument goes through Parse, so "3" arrives as an int and "true" as a bool.
            target.SendMessage(message, Parse(argument));
        }
        return "";
    }

    /// <summary>
    /// Tries bool, then int, then float, and falls back to the text itself. "3" gives int 3, "3.5"
    /// gives float 3.5, and "1e3" fails as an int but parses as float 1000. "hello" stays a string.
    /// </summary>
    static object Parse(string text) {
        bool b;
        int i;
        float f;
        if (bool.TryParse(text, out b)) {
            return b;
        }
        if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) {
            return i;
        }
        if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) {
            return f;
        }
        return text;
    }

    /// <summary>
    /// An active object by its path from a scene root ("UI/MainMenu"); "Name[2]" picks the third
    /// child of that name.
    /// </summary>
    public static GameObject Find(string path) {
        // The starting level is every Transform without a parent, which means every scene root.
        var level = new List<Transform>();
        foreach (Transform t in (Transform[])UnityEngine.Object.FindObjectsOfType(typeof(Transform))) {
            if (!t.parent) {
                level.Add(t);
            }
        }
        Transform found = null;
        // Slashes at either end are trimmed, so "/UI/MainMenu/" works. Each part then looks only
        // among the children of the previous match.
        foreach (string part in path.Trim('/').Split('/')) {
            string name = part;
            int index = 0;
            int open = part.LastIndexOf('[');
            // The bracket must follow at least one character. "Button[2]" becomes name Button with
            // index 2. "[2]" and "Button[x]" keep the whole part as the name at index 0, since a
            // failed parse leaves index at 0.
            if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out index)) {
                name = part.Substring(0, open);
            }
            List<Transform> named = level.FindAll(t => t.name == name);
            // An index at or past the number of same-named matches ends the search with null.
            found = index < named.Count ? named[index] : null;
            if (!found) {
                return null;
            }
            level = new List<Transform>();
            foreach (Transform child in found) {
                level.Add(child);
            }
        }
        // Only the final object's own active flag is checked.
        return found && found.gameObject.active ? found.gameObject : null;
    }

    /// <summary>A mouse drag from the screen's middle, 100 px that way, over four frames.</summary>
    static void Drag(Vector2 direction) {
        // The drag starts at the screen centre and moves 50 px per step. On an 800x600 screen, up
        // gives press (400,300), then (400,350), then (400,400), then release at (400,400).
        Vector3 start = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Vector3 step = new Vector3(direction.x, direction.y, 0) * 50;
        Host.SetMouse(true, start);
        Host.Frame();
        Host.SetMouse(true, start + step);
        Host.Frame();
        Host.SetMouse(true, start + step * 2);
        Host.Frame();
        Host.SetMouse(false, start + step * 2);
        Host.Frame();
    }

    /// <summary>The scene, the visible panel with its active labels, the coins; in a game the run.</summary>
    static string Show() {
        var text = new StringBuilder();
        text.AppendLine("scene: " + Application.loadedLevelName);
        GameObject panel = null;
        // Every listed panel is scanned, so when several are active the last one in the list is
        // shown.
        if (UI.instance) {
            foreach (GameObject p in UI.instance.panels) {
                if (p && p.active) {
                    panel = p;
                }
            }
        }
        text.AppendLine("panel: " + (panel ? panel.name : "none"));
        if (panel) {
            foreach (UILabel label in panel.GetComponentsInChildren<UILabel>()) {
                // Newlines inside a label are replaced by spaces, so each label takes one output
                // line.
                text.AppendLine(PathOf(label.transform) + ": " + label.text.Replace("\n", " "));
            }
        }
        // The coins line has no newline of its own. The game description follows a newline only in
        // the Game scene, so the text never ends in a newline.
        text.Append("coins: " + App.Moneys);
        if (Application.loadedLevelName == "Game") {
            text.AppendLine();
            text.Append(GameScene.Describe());
        }
        return text.ToString();
    }

    static string PathOf(Transform t) {
        string path = t.name;
        // Names are prefixed root-first, giving the same slash form Find reads, though without any
        // [n] index.
        for (Transform p = t.parent; p; p = p.parent) {
            path = p.name + "/" + path;
        }
        return path;
    }
}
