// Stand-in for Unity's serializer as Instantiate uses it: the whole hierarchy is cloned, each
// component is a new instance (field initialisers run) with its public and [SerializeField] fields
// copied; arrays and Lists become new copies (null ones empty), and references into the original's
// hierarchy point at the clone's counterparts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        enum Kind
        {
            None,           // not serialized: the clone keeps its field initialiser
            Plain,          // primitives, enums, the engine's structs (Vector3, Color, ...), AnimationCurve
                            // (shared: a curve never changes)
            String,
            ObjectRef,      // UnityEngine.Object references (remapped inside the hierarchy)
            Array,
            List            // the engine's Animation keeps its clips in Lists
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
            GameObject source = original as GameObject;
            if ((object)source == null && original is Component)
                source = ((Component)original).owner;
            if ((object)source == null)
                return ClonePlain(original);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(source, null, map, pairs);
            foreach (KeyValuePair<Component, Component> pair in pairs)
                CopyFields(pair.Key, pair.Value, map);

            clone.name = source.name + "(Clone)";
            Transform t = clone.transformComponent;
            Transform s = source.transformComponent;
            t.localPositionValue = placed ? position : s.position;
            t.localRotationValue = placed ? rotation : s.rotation;
            t.localScaleValue = s.localScaleValue;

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
            t.localPositionValue = st.localPositionValue;
            t.localRotationValue = st.localRotationValue;
            t.localScaleValue = st.localScaleValue;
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

        // Materials (the only plain engine objects cloned): a member copy.
        static Object ClonePlain(Object original)
        {
            // The copy is made member by member, so any field holding an array or list stays
            // shared with the original, whereas a clone from Unity's Instantiate gets its own
            // copies of such fields.
            Object copy = (Object)memberwiseClone.Invoke(original, null);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // ---- field copying ----

        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            foreach (FieldPlan plan in PlanFor(source.GetType()))
            {
                object value = plan.field.GetValue(source);
                plan.field.SetValue(target, CopyValue(value, plan.kind, plan.field.FieldType, plan.elementType, plan.elementKind, map));
            }
        }

        static object CopyValue(object value, Kind kind, Type type, Type elementType, Kind elementKind, Dictionary<Object, Object> map)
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
                            copy.SetValue(CopyValue(source.GetValue(i), elementKind, elementType, null, Kind.None, map), i);
                        return copy;
                    }
                case Kind.List:
                    {
                        IList copy = (IList)Activator.CreateInstance(type);
                        IList source = value as IList;
                        if (source != null)
                        {
                            foreach (object item in source)
                                copy.Add(CopyValue(item, elementKind, elementType, null, Kind.None, map));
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
            if (typeof(Object).IsAssignableFrom(type))
                return Kind.ObjectRef;
            // A struct from outside the engine assembly is left at the clone's field initialiser,
            // unlike Unity, which copies the fields of a [Serializable] struct of the game's own.
            if (type.IsValueType)
                return type.Assembly == engineAssembly ? Kind.Plain : Kind.None;
            if (type.IsArray)
                return type.GetArrayRank() == 1 && IsElementKind(KindOf(type.GetElementType())) ? Kind.Array : Kind.None;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsElementKind(KindOf(type.GetGenericArguments()[0])) ? Kind.List : Kind.None;
            // Any other class also stays at the initialiser, though Unity copies a [Serializable]
            // class of the game's own; an AnimationCurve is handed over by reference, so original
            // and clone share one curve, where Unity gives the clone a curve of its own.
            return type == typeof(AnimationCurve) ? Kind.Plain : Kind.None;
        }

        static bool IsElementKind(Kind kind)
        {
            return kind != Kind.None && kind != Kind.Array && kind != Kind.List;
        }
    }
}
