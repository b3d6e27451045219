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
            Debug.Log("facebook: login with permissions " + string.Join(",", permissions ?? new string[0]));
            FacebookManager.current.RequestLogin();
        }

        public static string getAccessToken() {
            FacebookManager manager = FacebookManager.live;
            return manager != null ? manager.accessToken : null;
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
            if (options != null) {
                foreach (KeyValuePair<string, string> pair in options)
                    parts.Add(pair.Key + "=" + pair.Value);
            }
            Debug.Log("facebook: dialog " + dialogType + " (" + string.Join(", ", parts.ToArray()) + ")");
        }
    }

    // Keeps the signed-in session and the graph of this engine run, and raises the login event.
    public class FacebookManager : MonoBehaviour {

        public static event Action loginSucceededEvent;

        public const string userId = "1";
        public const string userName = "Player";

        static FacebookManager instance;

        internal string appId = "";
        internal string accessToken;
        internal string appAccessToken;
        internal readonly Dictionary<string, int> scores = new Dictionary<string, int>();
        internal readonly List<string> achievements = new List<string>();
        internal readonly Dictionary<string, List<string>> earned = new Dictionary<string, List<string>>();
        int loginFrame = -1;
        int sessions;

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
                sessions++;
                accessToken = "user-token-" + sessions;
                appAccessToken = "app-token-" + sessions;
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
            string error = null;
            object result = null;
            try {
                result = answer(path ?? "", verb, parameters ?? new Dictionary<string, object>());
            } catch (GraphError e) {
                error = e.Message;
            }
            Debug.Log("facebook: " + verb + " " + path + (error != null ? " -> error: " + error : ""));
            if (completionHandler != null)
                completionHandler(error, result);
        }

        class GraphError : Exception {
            public GraphError(string message) : base(message) {
            }
        }

        static object answer(string path, HTTPVerb verb, Dictionary<string, object> parameters) {
            FacebookManager graph = FacebookManager.live;
            if (graph == null || graph.accessToken == null)
                throw new GraphError("no session: sign in first");
            object token;
            if (parameters.TryGetValue("access_token", out token) && token != null
                    && !token.Equals(graph.accessToken) && !token.Equals(graph.appAccessToken))
                throw new GraphError("invalid access token");

            string[] parts = path.Trim('/').Split('/');
            string first = parts[0];
            string edge = parts.Length > 1 ? parts[1] : null;
            if (parts.Length > 2)
                throw new GraphError("unknown path " + path);

            if (first == "oauth" && edge == "access_token" && verb == HTTPVerb.GET)
                return "access_token=" + graph.appAccessToken;

            if (first == "achievements" && edge == null && verb == HTTPVerb.GET)
                return usersAchievements(graph, parameters);

            if (first == graph.appId && edge == "scores" && verb == HTTPVerb.GET)
                return appScores(graph);

            if (first == graph.appId && edge == "achievements") {
                if (verb == HTTPVerb.GET)
                    return appAchievements(graph);
                string url = stringParameter(parameters, "achievement");
                if (!graph.achievements.Contains(url))
                    graph.achievements.Add(url);
                return true;
            }

            if (isUser(graph, first)) {
                if (edge == null && verb == HTTPVerb.GET)
                    return user();
                if (edge == "friends" && verb == HTTPVerb.GET)
                    return list(new ArrayList());
                if (edge == "scores" && verb == HTTPVerb.POST) {
                    string score = stringParameter(parameters, "score");
                    int value;
                    if (!int.TryParse(score, out value))
                        throw new GraphError("score is not a number: " + score);
                    graph.scores[FacebookManager.userId] = value;
                    return true;
                }
                if (edge == "achievements" && verb == HTTPVerb.POST) {
                    string url = stringParameter(parameters, "achievement");
                    if (!graph.achievements.Contains(url))
                        throw new GraphError("achievement not registered for the app: " + url);
                    List<string> urls;
                    if (!graph.earned.TryGetValue(FacebookManager.userId, out urls)) {
                        urls = new List<string>();
                        graph.earned[FacebookManager.userId] = urls;
                    }
                    if (!urls.Contains(url))
                        urls.Add(url);
                    Hashtable posted = new Hashtable();
                    posted["id"] = FacebookManager.userId + "_" + urls.IndexOf(url);
                    return posted;
                }
            }
            throw new GraphError("unknown path " + verb + " " + path);
        }

        static bool isUser(FacebookManager graph, string id) {
            return id == "me" || id == FacebookManager.userId;
        }

        static string stringParameter(Dictionary<string, object> parameters, string key) {
            object value;
            if (!parameters.TryGetValue(key, out value) || value == null)
                throw new GraphError("missing parameter " + key);
            return value.ToString();
        }

        static Hashtable user() {
            Hashtable user = new Hashtable();
            user["id"] = FacebookManager.userId;
            user["name"] = FacebookManager.userName;
            return user;
        }

        static Hashtable application(FacebookManager graph) {
            Hashtable app = new Hashtable();
            app["id"] = graph.appId;
            return app;
        }

        static Hashtable list(ArrayList data) {
            Hashtable hash = new Hashtable();
            hash["data"] = data;
            return hash;
        }

        // The scores posted, highest first: { data: [ { user: { id, name }, score, application } ] }.
        static Hashtable appScores(FacebookManager graph) {
            List<KeyValuePair<string, int>> entries = new List<KeyValuePair<string, int>>(graph.scores);
            entries.Sort((a, b) => b.Value.CompareTo(a.Value));
            ArrayList data = new ArrayList();
            foreach (KeyValuePair<string, int> entry in entries) {
                Hashtable score = new Hashtable();
                score["user"] = user();
                score["score"] = (double)entry.Value;
                score["application"] = application(graph);
                data.Add(score);
            }
            return list(data);
        }

        // The achievements registered for the app, in order:
        // { data: [ { id, url, title, description, image: [ { url } ] } ] }.
        static Hashtable appAchievements(FacebookManager graph) {
            ArrayList data = new ArrayList();
            foreach (string url in graph.achievements)
                data.Add(achievement(graph, url));
            return list(data);
        }

        // Title and image are made from the url: a page without Open Graph data.
        static Hashtable achievement(FacebookManager graph, string url) {
            string page = url;
            int slash = page.LastIndexOf('/');
            if (slash >= 0)
                page = page.Substring(slash + 1);
            int dot = page.LastIndexOf('.');
            string title = dot > 0 ? page.Substring(0, dot) : page;
            string baseUrl = url.Substring(0, url.Length - page.Length);

            Hashtable image = new Hashtable();
            image["url"] = baseUrl + title + ".png";
            ArrayList images = new ArrayList();
            images.Add(image);

            Hashtable achievement = new Hashtable();
            achievement["id"] = graph.appId + "_" + graph.achievements.IndexOf(url);
            achievement["url"] = url;
            achievement["title"] = title;
            achievement["description"] = "";
            achievement["type"] = "game.achievement";
            achievement["image"] = images;
            return achievement;
        }

        // The achievements each of the users in "ids" earned:
        // { <id>: { achievements: { data: [ { from, application, achievement } ] } } }.
        static Hashtable usersAchievements(FacebookManager graph, Dictionary<string, object> parameters) {
            Hashtable result = new Hashtable();
            foreach (string raw in stringParameter(parameters, "ids").Split(',')) {
                string id = raw.Trim();
                if (id.Length == 0)
                    continue;
                if (!isUser(graph, id))
                    throw new GraphError("unknown user " + id);
                ArrayList data = new ArrayList();
                List<string> urls;
                if (graph.earned.TryGetValue(FacebookManager.userId, out urls)) {
                    foreach (string url in urls) {
                        Hashtable earned = new Hashtable();
                        earned["from"] = user();
                        earned["application"] = application(graph);
                        earned["achievement"] = achievement(graph, url);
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
