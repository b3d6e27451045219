// Stand-in for Unity's Component, Behaviour and MonoBehaviour: the link to the GameObject, the
// GetComponent family and shortcuts, SendMessage, enabled (OnEnable/OnDisable), coroutines, Invoke
// and print; plus the message dispatch that calls script methods by name through reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;     // Awake sent (or the engine's own awake step done)
        internal bool running;    // OnEnable sent and OnDisable not yet
        internal bool dying;      // destruction has begun

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return (object)owner == null ? null : owner.transformComponent; }
        }

        public override string name
        {
            get { return (object)owner == null ? base.name : owner.name; }
            set
            {
                if ((object)owner == null)
                    base.name = value;
                else
                    owner.name = value;
            }
        }

        // The GameObject's own active flag.
        public bool active
        {
            get { return owner.active; }
            set { owner.active = value; }
        }

        // Whether the engine treats this component as switched on (Behaviour.enabled; other
        // components are always on as far as OnEnable/OnDisable go).
        internal virtual bool EnabledForEngine
        {
            get { return true; }
        }

        // Hooks for the engine's own components (same assembly): called where a script would get
        // Awake, OnEnable, OnDisable and OnDestroy.
        internal virtual void EngineAwake() { }
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
        internal virtual void EngineDestroy() { }

        public T GetComponent<T>() where T : Component
        {
            return owner.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return owner.GetComponentsInChildren<T>();
        }

        public Animation animation { get { return owner.GetComponent<Animation>(); } }
        public Collider collider { get { return owner.GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return owner.GetComponent<Rigidbody>(); } }
        public Renderer renderer { get { return owner.GetComponent<Renderer>(); } }
        public AudioSource audio { get { return owner.GetComponent<AudioSource>(); } }
        public Camera camera { get { return owner.GetComponent<Camera>(); } }

        public void SendMessage(string methodName)
        {
            owner.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            owner.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            owner.SendMessage(methodName, options);
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            owner.SendMessageUpwards(methodName, options);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                    return;
                enabledFlag = value;
                Engine.Refresh(this);
            }
        }

        internal override bool EnabledForEngine
        {
            get { return enabledFlag; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal bool queuedForStart;
        bool _useGUILayout = true;

        public bool useGUILayout
        {
            get { return _useGUILayout; }
            set { _useGUILayout = value; }
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = Messages.FindCoroutineMethod(GetType(), methodName);
            if (method == null)
                return null;
            return Coroutines.Start(this, (IEnumerator)method.Invoke(this, null), methodName);
        }

        // Stops the coroutines of this behaviour that were started by that method name.
        public void StopCoroutine(string methodName)
        {
            Coroutines.StopNamed(this, methodName);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        public void Invoke(string methodName, float time)
        {
            Coroutines.AddInvoke(this, methodName, time, -1f);
        }

        public void CancelInvoke(string methodName)
        {
            Coroutines.CancelInvoke(this, methodName);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Coroutines.AddInvoke(this, methodName, time, repeatRate);
        }
    }

    // Calls script methods by name, as Unity's messages do: every MonoBehaviour of the object with a
    // method of that name (public or not, inherited too) taking no parameter or one; a method that
    // returns IEnumerator runs as a coroutine. Exceptions are logged and the caller goes on.
    internal static class Messages
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
        static readonly MethodInfo[] none = new MethodInfo[0];

        // The methods of that name that a message can reach, most derived first.
        internal static MethodInfo[] Find(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!cache.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo[]>();
                cache[type] = byName;
            }
            MethodInfo[] found;
            if (byName.TryGetValue(name, out found))
                return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.IsAbstract)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length > 1 || (ps.Length == 1 && (ps[0].ParameterType.IsByRef || ps[0].IsOut)))
                        continue;
                    bool hidden = false;
                    foreach (MethodInfo seen in list)
                    {
                        if (SameSignature(seen, m))
                        {
                            hidden = true;
                            break;
                        }
                    }
                    if (!hidden)
                        list.Add(m);
                }
            }
            found = list.Count == 0 ? none : list.ToArray();
            byName[name] = found;
            return found;
        }

        static bool SameSignature(MethodInfo a, MethodInfo b)
        {
            ParameterInfo[] pa = a.GetParameters();
            ParameterInfo[] pb = b.GetParameters();
            return pa.Length == pb.Length && (pa.Length == 0 || pa[0].ParameterType == pb[0].ParameterType);
        }

        internal static bool Has(Type type, string name)
        {
            return Find(type, name).Length > 0;
        }

        // The argument as the parameter's type; primitive and string arguments convert between
        // themselves (so a host can pass "false" to a bool parameter). Throws if it cannot.
        internal static object Convert(object value, Type parameterType)
        {
            if (value == null)
                return parameterType.IsValueType ? Activator.CreateInstance(parameterType) : null;
            if (parameterType.IsInstanceOfType(value))
                return value;
            if ((parameterType.IsPrimitive || parameterType == typeof(string)) && (value.GetType().IsPrimitive || value is string))
                return System.Convert.ChangeType(value, parameterType, CultureInfo.InvariantCulture);
            throw new InvalidCastException("cannot pass " + value.GetType().Name + " as " + parameterType.Name);
        }

        static bool Fits(object value, Type parameterType)
        {
            if (value == null || parameterType.IsInstanceOfType(value))
                return true;
            try
            {
                Convert(value, parameterType);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // Picks the method for this argument: with a value, the one-parameter method it fits, else
        // the one without parameters; without a value, the one without parameters first.
        static MethodInfo Choose(MethodInfo[] candidates, object value)
        {
            MethodInfo noArgs = null;
            MethodInfo oneArg = null;
            foreach (MethodInfo m in candidates)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0)
                {
                    if (noArgs == null)
                        noArgs = m;
                }
                else if (oneArg == null && Fits(value, ps[0].ParameterType))
                {
                    oneArg = m;
                }
            }
            if (value != null)
                return oneArg ?? noArgs;
            return noArgs ?? oneArg;
        }

        internal static MethodInfo FindCoroutineMethod(Type type, string name)
        {
            foreach (MethodInfo m in Find(type, name))
            {
                if (typeof(IEnumerator).IsAssignableFrom(m.ReturnType) && m.GetParameters().Length == 0)
                    return m;
            }
            return null;
        }

        // Calls the method of that name on this behaviour if it has one; true if it had one.
        internal static bool Call(MonoBehaviour target, string name, object value)
        {
            MethodInfo[] candidates = Find(target.GetType(), name);
            if (candidates.Length == 0)
                return false;
            MethodInfo method = Choose(candidates, value);
            if (method == null)
            {
                Debug.LogError(target.GetType().Name + "." + name + " cannot take that argument");
                return true;
            }
            Invoke(target, method, value);
            return true;
        }

        internal static void Invoke(MonoBehaviour target, MethodInfo method, object value)
        {
            object result;
            Engine.callbackDepth++;
            try
            {
                ParameterInfo[] ps = method.GetParameters();
                object[] args = ps.Length == 1 ? new object[] { Convert(value, ps[0].ParameterType) } : null;
                result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Engine.ReportException(e, target, method.Name);
                return;
            }
            finally
            {
                Engine.callbackDepth--;
            }
            IEnumerator routine = result as IEnumerator;
            if (routine != null)
                Coroutines.Start(target, routine, null);
        }

        // An engine message to one behaviour (Awake, Start, Update, ...).
        internal static void SendTo(MonoBehaviour target, string name, object value)
        {
            Call(target, name, value);
        }

        internal static bool Receives(GameObject go)
        {
            return !Engine.held && !go.destroyed && go.activeSelf && !go.InAsset;
        }

        internal static void Send(GameObject go, string name, object value, SendMessageOptions options)
        {
            if (!Deliver(go, name, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("message " + name + " reached no script on " + go.name);
        }

        internal static void SendUpwards(GameObject go, string name, object value, SendMessageOptions options)
        {
            for (Transform t = go.transformComponent; (object)t != null; t = t.parentTransform)
                Deliver(t.gameObject, name, value);
        }

        // The message to every script of the object that has it; true when one had it.
        static bool Deliver(GameObject go, string name, object value)
        {
            bool received = false;
            if (!Receives(go))
                return false;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null || mb.destroyed || (object)mb.owner != go)
                    continue;
                if (Call(mb, name, value))
                    received = true;
            }
            return received;
        }
    }
}
