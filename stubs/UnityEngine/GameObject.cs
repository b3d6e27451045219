// Stand-in for Unity's GameObject (3.x): name, layer, tag, isStatic, the object's own active flag,
// SetActiveRecursively, AddComponent, GetComponent(s), SendMessage(Upwards), Find and the animation
// shortcut.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds a game object's components in an ordered list with its Transform first, and registers
    /// the object and each component with the engine. Changes to the active flag go through
    /// Engine.ActiveChanged, which gives each component its Awake, OnEnable or OnDisable.
    /// </summary>
    public sealed class GameObject : Object
    {
        // Components in the order they were added; the Transform is always first.
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal bool activeSelf = true;
        internal bool assetRoot;     // set by Host.MarkAsset on a prefab root
        internal bool keepOnLoad;    // set by DontDestroyOnLoad
        internal bool dying;         // destruction has begun
        int _layer;
        string _tag = "Untagged";
        bool _isStatic;

        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this);
            transformComponent = new Transform();
            AttachComponent(transformComponent);
        }

        public Transform transform
        {
            get { return transformComponent; }
        }

        public int layer
        {
            get { return _layer; }
            set { _layer = value; }
        }

        public string tag
        {
            get { return _tag; }
            // Any string is accepted as a tag in this stub, unlike Unity, which reports an error
            // for a tag that is not defined.
            set { _tag = value; }
        }

        public bool isStatic
        {
            get { return _isStatic; }
            set { _isStatic = value; }
        }

        // Unity 3.x: the object's own flag; children keep theirs.
        public bool active
        {
            get { return activeSelf; }
            set
            {
                if (activeSelf == value)
                    return;
                activeSelf = value;
                Engine.ActiveChanged(this);
            }
        }

        public void SetActiveRecursively(bool state)
        {
            List<GameObject> changed = new List<GameObject>();
            foreach (GameObject go in Hierarchy())
            {
                if (go.activeSelf != state)
                {
                    go.activeSelf = state;
                    changed.Add(go);
                }
            }
            foreach (GameObject go in changed)
            {
                if (!go.destroyed)
                    Engine.ActiveChanged(go);
            }
        }

        // True when this object or one of its parents is a prefab root marked by the host.
        internal bool InAsset
        {
            get
            {
                for (Transform t = transformComponent; (object)t != null; t = t.parentTransform)
                {
                    if (t.gameObject.assetRoot)
                        return true;
                }
                return false;
            }
        }

        // This object and all its descendants, parents before children.
        internal List<GameObject> Hierarchy()
        {
            List<GameObject> list = new List<GameObject>();
            CollectHierarchy(list);
            return list;
        }

        void CollectHierarchy(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform child in transformComponent.children.ToArray())
                child.gameObject.CollectHierarchy(list);
        }

        // ---- components ----

        internal void AttachComponent(Component c)
        {
            c.owner = this;
            components.Add(c);
            Engine.Register(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.type) == null)
                    AddComponent(req.type);
            }
            Component c = Serializer.CreateComponent(componentType);
            AttachComponent(c);
            Engine.Refresh(c);
            return c;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T)
                    return (T)c;
            }
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T)
                    list.Add((T)c);
            }
            return list.ToArray();
        }

        // Self first, then the children depth first; only components of active objects.
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (GameObject go in Hierarchy())
            {
                if (!go.activeSelf || go.destroyed)
                    continue;
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && c is T)
                        list.Add((T)c);
                }
            }
            return list.ToArray();
        }

        public Animation animation { get { return GetComponent<Animation>(); } }

        // ---- messages ----

        public void SendMessage(string methodName)
        {
            Messages.Send(this, methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            Messages.Send(this, methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Messages.Send(this, methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Messages.Send(this, methodName, value, options);
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            Messages.SendUpwards(this, methodName, null, options);
        }

        // ---- Find ----

        // An active scene object by name.
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                // Only an exact name match counts in this stub, unlike Unity's Find, which also
                // takes a path through the hierarchy separated by '/'.
                if (go.activeSelf && go.name == name)
                    return go;
            }
            return null;
        }
    }
}
