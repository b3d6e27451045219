// Stand-in for Unity's Object: the base of every engine object, with its name, Instantiate,
// Destroy, DontDestroyOnLoad, the Find*OfType searches and Unity's null semantics (a destroyed
// object equals null and converts to false).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";

        // Set when the object is really destroyed (at the end of the frame for Destroy).
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        // ---- Unity's null semantics ----

        internal static bool IsNull(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other == null)
                return destroyed;
            Object o = other as Object;
            return (object)o != null && this == o;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            return Serializer.Instantiate(original, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Serializer.Instantiate(original, true, position, rotation);
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Engine.RequestDestroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            Engine.RequestDestroy(obj, t);
        }

        public static void DestroyObject(Object obj, float t)
        {
            Engine.RequestDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyImmediate(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component)
                go = ((Component)target).gameObject;
            if (!IsNull(go))
                go.keepOnLoad = true;
        }

        // ---- searches ----

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        // The array is made of the asked type, so that (Swipe[])FindObjectsOfType(typeof(Swipe)) works.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = Engine.FindLive(type);
            Type elementType = typeof(Object).IsAssignableFrom(type) ? type : typeof(Object);
            Array array = Array.CreateInstance(elementType, found.Count);
            for (int i = 0; i < found.Count; i++)
                array.SetValue(found[i], i);
            return (Object[])array;
        }

        public static Object[] FindSceneObjectsOfType(Type type)
        {
            return FindObjectsOfType(type);
        }

        // Live, non-asset, non-destroyed instances; components only of active GameObjects.
        internal static List<T> Live<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object o in Engine.FindLive(typeof(T)))
                result.Add((T)o);
            return result;
        }
    }
}
