/*
 * Copies Unity objects with Object.Instantiate and looks up the parent chain for a component. The
 * parented Clone needs the original to be a GameObject or a Component, because transformOf gives
 * null for anything else.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public static class ComponentUtils {

    public static T Clone<T>(this T original) where T : Object {
        return (T)Object.Instantiate(original);
    }

    public static T Clone<T>(this T original, Vector3 position, Quaternion rotation) where T : Object {
        return (T)Object.Instantiate(original, position, rotation);
    }

    // The clone sits under parent with the original's local position, rotation and scale.
    public static T Clone<T>(T original, Transform parent) where T : Object {
        T clone = Clone(original);
        Transform source = transformOf(original);
        Transform trans = transformOf(clone);
        // The parent is set first, and the local values are written after it, so the clone ends up
        // relative to the new parent.
        trans.parent = parent;
        trans.localPosition = source.localPosition;
        trans.localRotation = source.localRotation;
        trans.localScale = source.localScale;
        return clone;
    }

    // The first T on the component's own object or on one of its parents, else null.
    public static T GetParentComponent<T>(this Component c) where T : Component {
        for (Transform trans = c.transform; trans != null; trans = trans.parent) {
            T found = trans.GetComponent<T>();
            // The cast to Object uses Unity's equality, so a destroyed component counts as
            // missing.
            if ((Object)found != null)
                return found;
        }
        return null;
    }

    static Transform transformOf(Object obj) {
        GameObject go = obj as GameObject;
        if (go != null)
            return go.transform;
        Component comp = obj as Component;
        if (comp != null)
            return comp.transform;
        return null;
    }
}
