/*
 * Extension methods pick a random element from an array or list, returning the type's default when
 * it is empty; FindByName scans an array in order for a name match.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public static class ArrayUtils {

    public static T RandomItem<T>(this T[] array) {
        if (array.Length == 0)
            return default(T);
        // Integer Random.Range excludes its maximum, so the index runs 0 to Length - 1; a one-item
        // array always yields that item.
        return array[Random.Range(0, array.Length)];
    }

    public static T RandomItem<T>(this List<T> list) {
        if (list.Count == 0)
            return default(T);
        return list[Random.Range(0, list.Count)];
    }

    // The first object with that name, else null.
    public static GameObject FindByName(GameObject[] array, string name) {
        foreach (GameObject go in array) {
            if (go.name == name)
                return go;
        }
        return null;
    }
}
