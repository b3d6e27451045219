// Stand-in for the Unity player itself (no Unity type): Host is what the example program and the
// tests drive (scenes, prefabs, frames, input, prefs file, the log); Engine is the player loop
// behind it (object registry, Awake/OnEnable/Start/Update, Destroy, scene loading).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Host is the outside control over a simulated player: tests register scenes and resources,
    /// drive frames and input, and read the log. Engine keeps the registry of objects and
    /// components, the start queue, the pending destroys and any pending scene load. Each Frame
    /// advances time, steps physics, then runs Start, Update, the coroutine and Invoke passes,
    /// animation, LateUpdate and end-of-frame coroutines, and finally the due destroys and any
    /// requested load. FindLive answers from a per-type cache that is dropped whenever version
    /// changes, so each registry or active-state change bumps version.
    /// </summary>
    public static class Host
    {
        public static readonly List<string> Log = new List<string>();
        public static readonly List<string> Errors = new List<string>();

        static bool echo = true;

        // Echo the Log lines to the console (default true).
        public static bool Echo
        {
            get { return echo; }
            set { echo = value; }
        }

        // Set by Application.Quit.
        public static bool QuitRequested { get; internal set; }

        // Setting it loads that file if it exists; PlayerPrefs.Save writes to it. null: memory only.
        public static string PrefsFile
        {
            get { return PlayerPrefs.file; }
            set { PlayerPrefs.UseFile(value); }
        }

        // Input.acceleration.
        public static Vector3 Acceleration { get; set; }

        // A clean engine: every object destroyed (OnDisable/OnDestroy sent), scenes and resources
        // forgotten, time, input, prefs, log and quit flag back to the start, Random seeded with 0.
        public static void Reset()
        {
            Engine.Reset();
            Acceleration = Vector3.zero;
            Log.Clear();
            Errors.Clear();
            QuitRequested = false;
            Random.seed = 0;
        }

        // The level index is the registration order.
        public static void RegisterScene(string name, Action build)
        {
            Engine.scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        // An asset for Resources.LoadAll(path, type).
        public static void AddResource(string path, Object asset)
        {
            Resources.Add(path, asset);
        }

        // A prefab root (and its hierarchy): no messages, not found, survives LoadLevel.
        public static void MarkAsset(GameObject root)
        {
            if (!Object.IsNull(root))
            {
                root.assetRoot = true;
                Engine.version++;
            }
        }

        public static void Frame()
        {
            Engine.Frame();
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
                Engine.Frame();
        }

        // An engine message to every live MonoBehaviour of an active object (e.g. OnApplicationFocus).
        public static void SendToAll(string message, object arg)
        {
            Engine.SendToAll(message, arg);
        }

        public static void SetKey(KeyCode key, bool pressed)
        {
            Input.SetKey(key, pressed);
        }

        // Mouse button 0 and the mouse position, from the next frame on.
        public static void SetMouse(bool pressed, Vector3 position)
        {
            Input.SetMouse(pressed, position);
        }

        internal static void Write(string line, bool error)
        {
            Log.Add(line);
            if (error)
                Errors.Add(line);
            if (echo)
                Console.WriteLine(line);
        }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        static bool dirty;

        // Bumped whenever what FindLive would answer may change; FindLive caches per version.
        internal static int version;
        static int cacheVersion = -1;
        static readonly Dictionary<Type, List<Object>> liveCache = new Dictionary<Type, List<Object>>();

        internal static bool held;          // a scene builder is running: messages wait
        internal static bool inFrame;
        internal static bool beforeEndOfFrame;   // in a frame, before WaitForEndOfFrame resumes
        internal static int callbackDepth;  // > 0 while a script callback runs
        internal static int loadedLevel = -1;
        internal static string loadedLevelName = "";
        static int pendingLoad = -1;

        internal static double time;
        internal static double realtime;
        internal static float deltaTime;
        internal static float timeScale = 1f;
        internal static int frameCount;

        // ---- registry ----

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
            version++;
        }

        internal static void Register(Component c)
        {
            components.Add(c);
            version++;
        }

        static void Compact()
        {
            if (!dirty)
                return;
            dirty = false;
            gameObjects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        // Live scene (non-asset) GameObjects, active or not, in creation order.
        internal static List<GameObject> SceneObjects()
        {
            Compact();
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in gameObjects)
            {
                if (!go.destroyed && !go.InAsset)
                    list.Add(go);
            }
            return list;
        }

        // Live, non-asset components of the type on active objects.
        internal static List<Object> FindLive(Type type)
        {
            if (cacheVersion != version)
            {
                liveCache.Clear();
                cacheVersion = version;
            }
            List<Object> cached;
            if (!liveCache.TryGetValue(type, out cached))
            {
                cached = ScanLive(type);
                liveCache[type] = cached;
            }
            return new List<Object>(cached);
        }

        static List<Object> ScanLive(Type type)
        {
            Compact();
            List<Object> result = new List<Object>();
            foreach (Component c in components)
            {
                if (c.destroyed || !type.IsInstanceOfType(c))
                    continue;
                GameObject go = c.owner;
                if (go.destroyed || !go.activeSelf || go.InAsset)
                    continue;
                result.Add(c);
            }
            return result;
        }

        // ---- Awake / OnEnable / OnDisable ----

        // Brings a component's state in line with its object: Awake once when first on an active
        // object, then OnEnable/OnDisable when it starts or stops running. Held back while a scene
        // builder runs; never for assets.
        internal static void Refresh(Component c)
        {
            if (held || c.destroyed || c.dying)
                return;
            GameObject go = c.owner;
            if ((object)go == null || go.destroyed || go.dying || go.InAsset)
                return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (!c.awoken)
            {
                if (!go.activeSelf)
                    return;
                c.awoken = true;
                Guard(c.EngineAwake, c, "Awake");
                if ((object)mb != null)
                    Messages.SendTo(mb, "Awake", null);
                if (c.destroyed || c.dying || go.destroyed || go.dying)
                    return;
            }
            bool run = go.activeSelf && c.EnabledForEngine;
            if (run == c.running)
                return;
            c.running = run;
            if (run)
            {
                if ((object)mb != null && !mb.started && !mb.queuedForStart)
                {
                    mb.queuedForStart = true;
                    startQueue.Add(mb);
                }
                Guard(c.EngineEnable, c, "OnEnable");
                if ((object)mb != null)
                    Messages.SendTo(mb, "OnEnable", null);
            }
            else
            {
                Guard(c.EngineDisable, c, "OnDisable");
                if ((object)mb != null)
                    Messages.SendTo(mb, "OnDisable", null);
            }
        }

        // The object's own flag changed: deactivation stops its scripts' coroutines; then each
        // component gets Awake/OnEnable or OnDisable as needed.
        internal static void ActiveChanged(GameObject go)
        {
            version++;
            if (!go.activeSelf)
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour)
                        Coroutines.StopAll((MonoBehaviour)c);
                }
            }
            foreach (Component c in go.components.ToArray())
                Refresh(c);
        }

        static void Guard(Action action, Object context, string what)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                ReportException(e, context, what);
            }
        }

        // ---- Destroy ----

        // At the end of the frame, or once t seconds of game time have passed.
        internal static void RequestDestroy(Object obj, float t)
        {
            if (Object.IsNull(obj))
                return;
            pendingDestroys.Add(new KeyValuePair<Object, double>(obj, t > 0f ? time + t : double.NegativeInfinity));
        }

        internal static void DestroyImmediate(Object obj)
        {
            if (Object.IsNull(obj))
                return;
            DestroyNow(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj is GameObject)
                DestroyHierarchy((GameObject)obj);
            else if (obj is Component)
                DestroyComponent((Component)obj);
            else
                obj.destroyed = true;
            version++;
        }

        // OnDisable then OnDestroy to every script of the object and its children, then all of them
        // are gone.
        static void DestroyHierarchy(GameObject root)
        {
            if (root.destroyed || root.dying)
                return;
            List<GameObject> list = root.Hierarchy();
            list.RemoveAll(g => g.destroyed || g.dying);
            foreach (GameObject g in list)
                g.dying = true;
            foreach (GameObject g in list)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour)
                        Coroutines.StopAll((MonoBehaviour)c);
                    if (c.running && !c.destroyed)
                    {
                        c.running = false;
                        Guard(c.EngineDisable, c, "OnDisable");
                        if (c is MonoBehaviour)
                            Messages.SendTo((MonoBehaviour)c, "OnDisable", null);
                    }
                }
            }
            foreach (GameObject g in list)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c.awoken && !c.destroyed && !c.dying)
                    {
                        c.dying = true;
                        Guard(c.EngineDestroy, c, "OnDestroy");
                        if (c is MonoBehaviour)
                            Messages.SendTo((MonoBehaviour)c, "OnDestroy", null);
                    }
                }
            }
            foreach (GameObject g in list)
            {
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour)
                        Coroutines.Forget((MonoBehaviour)c);
                }
                g.destroyed = true;
            }
            version++;
            Transform parent = root.transformComponent.parentTransform;
            if ((object)parent != null)
                parent.children.Remove(root.transformComponent);
            dirty = true;
        }

        static void DestroyComponent(Component c)
        {
            // Destroying a Transform is silently ignored in this stub, unlike Unity, which logs an
            // error telling the caller to destroy the game object instead.
            if (c.destroyed || c.dying || c is Transform)
                return;
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
                Coroutines.StopAll(mb);
            if (c.running)
            {
                c.running = false;
                Guard(c.EngineDisable, c, "OnDisable");
                if ((object)mb != null)
                    Messages.SendTo(mb, "OnDisable", null);
            }
            c.dying = true;
            if (c.awoken)
            {
                Guard(c.EngineDestroy, c, "OnDestroy");
                if ((object)mb != null)
                    Messages.SendTo(mb, "OnDestroy", null);
            }
            c.destroyed = true;
            version++;
            if ((object)mb != null)
                Coroutines.Forget(mb);
            if ((object)c.owner != null)
                c.owner.components.Remove(c);
            dirty = true;
        }

        static void RunDestroys()
        {
            if (pendingDestroys.Count == 0)
                return;
            List<Object> due = new List<Object>();
            List<KeyValuePair<Object, double>> waiting = new List<KeyValuePair<Object, double>>();
            foreach (KeyValuePair<Object, double> p in pendingDestroys)
            {
                if (p.Key.destroyed)
                    continue;
                if (p.Value <= time + 1e-5)
                    due.Add(p.Key);
                else
                    waiting.Add(p);
            }
            pendingDestroys.Clear();
            pendingDestroys.AddRange(waiting);
            foreach (Object o in due)
            {
                if (!o.destroyed)
                    DestroyNow(o);
            }
        }

        // ---- scenes ----

        internal static void RequestLoad(string name)
        {
            // A name that matches no registered scene loads nothing and reports nothing in this
            // stub, unlike Unity, which logs an error for a level that is not in the build.
            for (int i = 0; i < scenes.Count; i++)
            {
                if (scenes[i].Key == name)
                {
                    RequestLoad(i);
                    return;
                }
            }
        }

        // Done at the end of the frame; a call from the host itself between frames loads at once.
        internal static void RequestLoad(int index)
        {
            if (!inFrame && callbackDepth == 0)
                LoadNow(index);
            else
                pendingLoad = index;
        }

        static void LoadNow(int index)
        {
            pendingLoad = -1;
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.destroyed && (object)go.transformComponent.parentTransform == null && !go.keepOnLoad && !go.InAsset)
                    DestroyHierarchy(go);
            }
            Compact();
            held = true;
            try
            {
                Action build = scenes[index].Value;
                if (build != null)
                    build();
            }
            catch (Exception e)
            {
                ReportException(e, null, "scene " + scenes[index].Key);
            }
            finally
            {
                held = false;
            }
            // The player's first scene is not "loaded" by a script: Unity sends it no OnLevelWasLoaded.
            bool firstScene = loadedLevel < 0;
            loadedLevel = index;
            loadedLevelName = scenes[index].Key;
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.destroyed)
                    continue;
                foreach (Component c in go.components.ToArray())
                    Refresh(c);
            }
            if (!firstScene)
                SendToAll("OnLevelWasLoaded", index);
        }

        // ---- messages to all ----

        internal static void SendToAll(string message, object arg)
        {
            Compact();
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null || mb.destroyed || !Messages.Receives(mb.owner))
                    continue;
                Messages.Call(mb, message, arg);
            }
        }

        // ---- the frame ----

        internal static void Frame()
        {
            if (inFrame)
                throw new InvalidOperationException("Host.Frame called during a frame");
            inFrame = true;
            try
            {
                // Time advances by a fixed step in this stub, unlike Unity, which measures the
                // clock time that passed between frames. With targetFrameRate 30 and timeScale
                // 0.5, deltaTime and time both grow by 0.5/30 ≈ 0.0167, and realtime grows by 1/30
                // ≈ 0.0333 because it ignores timeScale.
                int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
                deltaTime = timeScale / fps;
                time += deltaTime;
                realtime += 1.0 / fps;
                frameCount++;
                Input.Roll();

                beforeEndOfFrame = true;
                // Physics steps exactly once per frame in this stub, unlike Unity, which runs its
                // fixed-timestep physics zero or more times per frame depending on how much time
                // has passed.
                Guard(Physics.Step, null, "Physics.Step");
                RunStarts();
                RunUpdates("Update");
                Coroutines.RunFrame();
                Coroutines.RunInvokes();
                Guard(Animation.Step, null, "Animation.Step");
                RunUpdates("LateUpdate");
                beforeEndOfFrame = false;
                Coroutines.RunEndOfFrame();
                RunDestroys();
                if (pendingLoad >= 0)
                    LoadNow(pendingLoad);
            }
            finally
            {
                beforeEndOfFrame = false;
                inFrame = false;
            }
        }

        static void RunStarts()
        {
            List<MonoBehaviour> later = new List<MonoBehaviour>();
            for (int i = 0; i < startQueue.Count; i++)
            {
                MonoBehaviour mb = startQueue[i];
                if (mb.destroyed || mb.started)
                {
                    mb.queuedForStart = false;
                    continue;
                }
                if (!mb.running)
                {
                    later.Add(mb);
                    continue;
                }
                mb.started = true;
                mb.queuedForStart = false;
                Messages.SendTo(mb, "Start", null);
            }
            startQueue.Clear();
            startQueue.AddRange(later);
        }

        static void RunUpdates(string message)
        {
            Compact();
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null || !mb.started || !mb.running || mb.destroyed || mb.dying)
                    continue;
                if (Messages.Has(mb.GetType(), message))
                    Messages.SendTo(mb, message, null);
            }
        }

        // ---- errors ----

        internal static void ReportException(Exception e, Object context, string method)
        {
            string where = (object)context == null ? method : context.GetType().Name + "." + method;
            Host.Write(e.GetType().Name + ": " + e.Message + " (in " + where + ")", true);
        }

        // ---- reset ----

        internal static void Reset()
        {
            held = false;
            inFrame = false;
            beforeEndOfFrame = false;
            callbackDepth = 0;
            for (int pass = 0; pass < 5; pass++)
            {
                bool any = false;
                foreach (GameObject go in gameObjects.ToArray())
                {
                    if (!go.destroyed && (object)go.transformComponent.parentTransform == null)
                    {
                        any = true;
                        DestroyHierarchy(go);
                    }
                }
                if (!any)
                    break;
            }
            foreach (GameObject go in gameObjects)
                go.destroyed = true;
            foreach (Component c in components)
                c.destroyed = true;
            gameObjects.Clear();
            components.Clear();
            version++;
            startQueue.Clear();
            pendingDestroys.Clear();
            scenes.Clear();
            dirty = false;
            pendingLoad = -1;
            loadedLevel = -1;
            loadedLevelName = "";
            Coroutines.Clear();
            Resources.Clear();
            time = 0;
            realtime = 0;
            deltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
            Application.targetFrameRate = -1;
            Input.Clear();
            PlayerPrefs.Reset();
            Screen.Reset();
            Physics.Reset();   // E3's clean-engine hook (physics memory, ignored layers, listener volume)
        }
    }
}
