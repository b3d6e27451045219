// Stand-in for Prime31's Facebook plug-in (FacebookBinding, FacebookManager, Facebook, HTTPVerb):
// there is no Facebook, so sign-in signs in one local user ("1", "Player") and the graph requests
// are answered from an in-memory graph (the user, the app access token, scores and achievements;
// no friends). Its state lasts as long as the engine run (the FacebookManager object).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31 {

    public enum HTTPVerb {
        GET,
        POST
    }

    public static class FacebookBinding {

        public static void init(string appId) {
            Debug.Log("facebook: init " + appId);
            FacebookManager.current.appId = appId;
        }

        // The local user signs in; loginSucceededEvent follows on the next frame, as the native
        // dialog answers.
        public static void loginWithRequestedPermissions(string[] permissions) {
            Debug.Log("facebook: login with permissions " + string.Join(",", permissions));
            FacebookManager.current.RequestLogin();
        }

        // Asked once loginSucceededEvent was raised, so the manager is there.
        public static string getAccessToken() {
            return FacebookManager.live.accessToken;
        }

        public static bool isSessionValid() {
            FacebookManager manager = FacebookManager.live;
            return manager != null && manager.accessToken != null;
        }

        public static void logout() {
            Debug.Log("facebook: logout");
            FacebookManager manager = FacebookManager.live;
            if (manager != null)
                manager.accessToken = null;
        }

        public static void showDialog(string dialogType, Dictionary<string, string> options) {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, string> pair in options)
                parts.Add(pair.Key + "=" + pair.Value);
            Debug.Log("facebook: dialog " + dialogType + " (" + string.Join(", ", parts.ToArray()) + ")");
        }
    }

    // Keeps the signed-in session and the graph of this engine run, and raises the login event.
    public class FacebookManager : MonoBehaviour {

        public static event Action loginSucceededEvent;

        public const string userId = "1";
        public const string userName = "Player";
        internal const string appAccessToken = "app-token";

        static FacebookManager instance;

        internal string appId = "";
        internal string accessToken;
        internal readonly Dictionary<string, int> scores = new Dictionary<string, int>();
        internal readonly List<string> achievements = new List<string>();
        internal readonly Dictionary<string, List<string>> earned = new Dictionary<string, List<string>>();
        int loginFrame = -1;

        // The manager of this run, or null when none was made since the engine started.
        internal static FacebookManager live {
            get { return instance != null ? instance : null; }
        }

        // A new engine run starts with a new manager: no session, an empty graph, no listeners.
        internal static FacebookManager current {
            get {
                if (instance == null) {
                    loginSucceededEvent = null;
                    GameObject go = new GameObject("FacebookManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<FacebookManager>();
                }
                return instance;
            }
        }

        internal void RequestLogin() {
            loginFrame = Time.frameCount;
        }

        protected void Update() {
            if (loginFrame >= 0 && Time.frameCount > loginFrame) {
                loginFrame = -1;
                accessToken = "user-token";
                Debug.Log("facebook: logged in as " + userName);
                if (loginSucceededEvent != null)
                    loginSucceededEvent();
            }
        }
    }

    // Graph requests answered from the in-memory graph, at once. Without a session each one
    // answers an error string.
    public class Facebook {

        static Facebook _instance;

        public static Facebook instance {
            get {
                if (_instance == null)
                    _instance = new Facebook();
                return _instance;
            }
        }

        public void get(string path, Dictionary<string, object> parameters, Action<string, object> completionHandler) {
            graphRequest(path, HTTPVerb.GET, parameters, completionHandler);
        }

        public void post(string path, Dictionary<string, object> parameters, Action<string, object> completionHandler) {
            graphRequest(path, HTTPVerb.POST, parameters, completionHandler);
        }

        public void graphRequest(string path, HTTPVerb verb, Dictionary<string, object> parameters, Action<string, object> completionHandler) {
            FacebookManager graph = FacebookManager.live;
            if (graph == null || graph.accessToken == null) {
                Debug.Log("facebook: " + verb + " " + path + " -> error: no session");
                completionHandler("no session: sign in first", null);
                return;
            }
            Debug.Log("facebook: " + verb + " " + path);
            completionHandler(null, answer(graph, path, verb, parameters));
        }

        // The paths of the app are matched first; the others are the user's.
        static object answer(FacebookManager graph, string path, HTTPVerb verb, Dictionary<string, object> parameters) {
            if (path == "oauth/access_token")
                return "access_token=" + FacebookManager.appAccessToken;
            if (path == "/achievements")
                return usersAchievements(graph, (string)parameters["ids"]);
            if (path == graph.appId + "/scores")
                return appScores(graph);
            if (path == graph.appId + "/achievements") {
                if (verb == HTTPVerb.GET)
                    return appAchievements(graph);
                string registered = (string)parameters["achievement"];
                if (!graph.achievements.Contains(registered))
                    graph.achievements.Add(registered);
                return true;
            }
            if (path == "me")
                return user();
            if (path.EndsWith("/friends"))
                return list(new ArrayList());
            if (path.EndsWith("/scores")) {
                graph.scores[FacebookManager.userId] = int.Parse((string)parameters["score"]);
                return true;
            }
            // <user>/achievements: the user earns one.
            string url = (string)parameters["achievement"];
            List<string> urls;
            if (!graph.earned.TryGetValue(FacebookManager.userId, out urls)) {
                urls = new List<string>();
                graph.earned[FacebookManager.userId] = urls;
            }
            if (!urls.Contains(url))
                urls.Add(url);
            return true;
        }

        static Hashtable user() {
            Hashtable user = new Hashtable();
            user["id"] = FacebookManager.userId;
            user["name"] = FacebookManager.userName;
            return user;
        }

        static Hashtable list(ArrayList data) {
            Hashtable hash = new Hashtable();
            hash["data"] = data;
            return hash;
        }

        // The scores posted: { data: [ { user: { id, name }, score } ] }.
        static Hashtable appScores(FacebookManager graph) {
            ArrayList data = new ArrayList();
            foreach (int value in graph.scores.Values) {
                Hashtable score = new Hashtable();
                score["user"] = user();
                score["score"] = (double)value;
                data.Add(score);
            }
            return list(data);
        }

        // The achievements registered for the app, in order. Title and image are made from the
        // url: { data: [ { id, url, title, description, image: [ { url } ] } ] }.
        static Hashtable appAchievements(FacebookManager graph) {
            ArrayList data = new ArrayList();
            foreach (string url in graph.achievements) {
                string page = url.Substring(url.LastIndexOf('/') + 1);
                int dot = page.LastIndexOf('.');
                string title = dot > 0 ? page.Substring(0, dot) : page;

                Hashtable image = new Hashtable();
                image["url"] = url.Substring(0, url.Length - page.Length) + title + ".png";
                ArrayList images = new ArrayList();
                images.Add(image);

                Hashtable achievement = new Hashtable();
                achievement["id"] = graph.appId + "_" + data.Count;
                achievement["url"] = url;
                achievement["title"] = title;
                achievement["description"] = "";
                achievement["image"] = images;
                data.Add(achievement);
            }
            return list(data);
        }

        // The achievements each of the users in ids earned:
        // { <id>: { achievements: { data: [ { from: { id }, application: { id }, achievement: { url } } ] } } }.
        static Hashtable usersAchievements(FacebookManager graph, string ids) {
            Hashtable result = new Hashtable();
            foreach (string id in ids.Split(',')) {
                ArrayList data = new ArrayList();
                List<string> urls;
                if (graph.earned.TryGetValue(id == "me" ? FacebookManager.userId : id, out urls)) {
                    foreach (string url in urls) {
                        Hashtable app = new Hashtable();
                        app["id"] = graph.appId;
                        Hashtable achievement = new Hashtable();
                        achievement["url"] = url;
                        Hashtable earned = new Hashtable();
                        earned["from"] = user();
                        earned["application"] = app;
                        earned["achievement"] = achievement;
                        data.Add(earned);
                    }
                }
                Hashtable entry = new Hashtable();
                entry["achievements"] = list(data);
                result[id] = entry;
            }
            return result;
        }
    }
}
