// Stand-in for Unity's serializer as Instantiate uses it: the whole hierarchy is cloned, each
// component is a new instance (field initialisers run) with its public and [SerializeField] fields
// copied; arrays, Lists and [Serializable] classes become new copies (null ones empty), and
// references into the original's hierarchy point at the clone's counterparts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        const int MaxDepth = 7;

        enum Kind
        {
            None,           // not serialized: the clone keeps its field initialiser
            Plain,          // primitives, enums, the engine's structs (Vector3, Color, ...)
            String,
            ObjectRef,      // UnityEngine.Object references (remapped inside the hierarchy)
            Array,
            List,
            Serializable,   // [Serializable] plain classes: deep copies
            EngineValue     // the engine's own [Serializable] plain classes (AnimationCurve): member copies
        }

        sealed class FieldPlan
        {
            internal FieldInfo field;
            internal Kind kind;
            internal Type elementType;
            internal Kind elementKind;
        }

        static readonly Dictionary<Type, FieldPlan[]> plans = new Dictionary<Type, FieldPlan[]>();
        static readonly Dictionary<Type, Kind> kinds = new Dictionary<Type, Kind>();
        static readonly Assembly engineAssembly = typeof(Object).Assembly;
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        // A new component of that type through its parameterless constructor, public or not.
        internal static Component CreateComponent(Type type)
        {
            return (Component)Activator.CreateInstance(type, true);
        }

        internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if ((object)source == null && original is Component)
                source = ((Component)original).owner;
            if ((object)source == null)
                return ClonePlain(original);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(source, null, map, pairs);
            foreach (KeyValuePair<Component, Component> pair in pairs)
                CopyFields(pair.Key, pair.Value, map, 0);

            clone.name = source.name + "(Clone)";
            Transform t = clone.transformComponent;
            Transform s = source.transformComponent;
            t.m_LocalPosition = placed ? position : s.position;
            t.m_LocalRotation = placed ? rotation : s.rotation;
            t.m_LocalScale = s.m_LocalScale;

            Engine.version++;
            foreach (GameObject go in clone.Hierarchy())
            {
                foreach (Component c in go.components.ToArray())
                    Engine.Refresh(c);
            }
            Object result;
            map.TryGetValue(original, out result);
            return Object.IsNull(result) ? null : result;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(source.name);
            go.layer = source.layer;
            go.tag = source.tag;
            go.isStatic = source.isStatic;
            go.activeSelf = source.activeSelf;
            map[source] = go;

            Transform st = source.transformComponent;
            Transform t = go.transformComponent;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            map[st] = t;
            if ((object)parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }

            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                Component copy = CreateComponent(c.GetType());
                if (c is Behaviour)
                    ((Behaviour)copy).enabledFlag = ((Behaviour)c).enabledFlag;
                go.AttachComponent(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in st.children.ToArray())
            {
                if (!child.destroyed)
                    CloneTree(child.gameObject, t, map, pairs);
            }
            return go;
        }

        // Materials, textures, clips and other plain engine objects: a member copy with its own
        // collections.
        static Object ClonePlain(Object original)
        {
            Object copy = (Object)memberwiseClone.Invoke(original, null);
            for (Type t = original.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(copy);
                    object copied = CopyCollection(v);
                    if (!ReferenceEquals(copied, v))
                        f.SetValue(copy, copied);
                }
            }
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static object CopyCollection(object v)
        {
            if (v == null)
                return null;
            Array array = v as Array;
            if (array != null)
                return array.Clone();
            Type t = v.GetType();
            if (t.IsGenericType)
            {
                Type def = t.GetGenericTypeDefinition();
                if (def == typeof(List<>) || def == typeof(Dictionary<,>) || def == typeof(HashSet<>))
                    return Activator.CreateInstance(t, v);
            }
            return v;
        }

        // ---- field copying ----

        static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldPlan plan in PlanFor(source.GetType()))
            {
                object value = plan.field.GetValue(source);
                plan.field.SetValue(target, CopyValue(value, plan.kind, plan.field.FieldType, plan.elementType, plan.elementKind, map, depth));
            }
        }

        static object CopyValue(object value, Kind kind, Type type, Type elementType, Kind elementKind, Dictionary<Object, Object> map, int depth)
        {
            switch (kind)
            {
                case Kind.Plain:
                    return value;
                case Kind.String:
                    return value ?? "";
                case Kind.ObjectRef:
                    {
                        Object o = value as Object;
                        Object counterpart;
                        if ((object)o != null && map.TryGetValue(o, out counterpart))
                            return counterpart;
                        return value;
                    }
                case Kind.Array:
                    {
                        Array source = value as Array;
                        int n = source == null ? 0 : source.Length;
                        Array copy = Array.CreateInstance(elementType, n);
                        for (int i = 0; i < n; i++)
                            copy.SetValue(CopyValue(source.GetValue(i), elementKind, elementType, null, Kind.None, map, depth + 1), i);
                        return copy;
                    }
                case Kind.List:
                    {
                        IList copy = (IList)Activator.CreateInstance(type);
                        IList source = value as IList;
                        if (source != null)
                        {
                            foreach (object item in source)
                                copy.Add(CopyValue(item, elementKind, elementType, null, Kind.None, map, depth + 1));
                        }
                        return copy;
                    }
                case Kind.Serializable:
                    {
                        if (depth > MaxDepth)
                            return null;
                        object copy;
                        try
                        {
                            copy = Activator.CreateInstance(type, true);
                        }
                        catch (MissingMethodException)
                        {
                            return value;
                        }
                        if (value != null)
                            CopyFields(value, copy, map, depth + 1);
                        return copy;
                    }
                case Kind.EngineValue:
                    {
                        if (value == null)
                            return null;
                        object copy = memberwiseClone.Invoke(value, null);
                        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                        {
                            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            {
                                if (f.FieldType.IsArray)
                                    f.SetValue(copy, CopyCollection(f.GetValue(copy)));
                            }
                        }
                        return copy;
                    }
            }
            return value;
        }

        static FieldPlan[] PlanFor(Type type)
        {
            FieldPlan[] plan;
            if (plans.TryGetValue(type, out plan))
                return plan;
            List<FieldPlan> list = new List<FieldPlan>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                        continue;
                    Kind kind = KindOf(f.FieldType);
                    if (kind == Kind.None)
                        continue;
                    FieldPlan p = new FieldPlan();
                    p.field = f;
                    p.kind = kind;
                    if (kind == Kind.Array || kind == Kind.List)
                    {
                        p.elementType = kind == Kind.Array ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
                        p.elementKind = KindOf(p.elementType);
                    }
                    list.Add(p);
                }
            }
            plan = list.ToArray();
            plans[type] = plan;
            return plan;
        }

        static Kind KindOf(Type type)
        {
            Kind kind;
            if (kinds.TryGetValue(type, out kind))
                return kind;
            kind = Classify(type);
            kinds[type] = kind;
            return kind;
        }

        static Kind Classify(Type type)
        {
            if (type.IsPrimitive || type.IsEnum)
                return Kind.Plain;
            if (type == typeof(string))
                return Kind.String;
            if (typeof(Delegate).IsAssignableFrom(type))
                return Kind.None;
            if (typeof(Object).IsAssignableFrom(type))
                return Kind.ObjectRef;
            if (type.IsValueType)
                return type.Assembly == engineAssembly ? Kind.Plain : Kind.None;
            if (type.IsArray)
                return type.GetArrayRank() == 1 && IsElementKind(KindOf(type.GetElementType())) ? Kind.Array : Kind.None;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsElementKind(KindOf(type.GetGenericArguments()[0])) ? Kind.List : Kind.None;
            if (!type.IsClass || type.IsAbstract || type.IsGenericType)
                return Kind.None;
            if (type.Assembly == engineAssembly)
                return type.IsDefined(typeof(SerializableAttribute), false) ? Kind.EngineValue : Kind.None;
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly
                && (type.Namespace == null || !type.Namespace.StartsWith("System")))
                return Kind.Serializable;
            return Kind.None;
        }

        static bool IsElementKind(Kind kind)
        {
            return kind != Kind.None && kind != Kind.Array && kind != Kind.List;
        }
    }
}
