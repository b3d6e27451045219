// Stand-in for Unity's Resources: LoadAll(path, type) over the assets the host registered under
// that folder (a prefab answers with its component of the asked type).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string folder = (path ?? "").Trim('/');
            List<Object> found = new List<Object>();
            foreach (KeyValuePair<string, Object> entry in assets)
            {
                string p = entry.Key;
                if (folder.Length > 0 && p != folder && !p.StartsWith(folder + "/"))
                    continue;
                Object asset = entry.Value;
                if (Object.IsNull(asset))
                    continue;
                if (systemTypeInstance.IsInstanceOfType(asset))
                {
                    found.Add(asset);
                }
                else if (asset is GameObject && typeof(Component).IsAssignableFrom(systemTypeInstance))
                {
                    Component c = ((GameObject)asset).GetComponent(systemTypeInstance);
                    if ((object)c != null)
                        found.Add(c);
                }
            }
            return found.ToArray();
        }

        internal static void Add(string path, Object asset)
        {
            assets.Add(new KeyValuePair<string, Object>((path ?? "").Trim('/'), asset));
        }

        internal static void Clear()
        {
            assets.Clear();
        }
    }
}
