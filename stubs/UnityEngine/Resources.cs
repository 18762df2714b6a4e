/* Stand-in for the engine's Resources: there are no asset files, so Load gives a blank
   placeholder of the asked type, named after the path, the same one for the same path and type.
   A GameObject (or a component of one) is a prefab placeholder outside the scene; a TextAsset
   has empty text. An untyped Load gives a GameObject placeholder. */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(GameObject));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (loaded.TryGetValue((path, systemTypeInstance), out asset) && asset)
            {
                return asset;
            }
            asset = CreatePlaceholder(path, systemTypeInstance);
            loaded[(path, systemTypeInstance)] = asset;
            return asset;
        }

        static Object CreatePlaceholder(string path, Type type)
        {
            string name = path ?? string.Empty;
            int slash = name.LastIndexOf('/');
            if (slash >= 0)
            {
                name = name.Substring(slash + 1);
            }
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                return new GameObject(name, true);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = new GameObject(name, true);
                return type == typeof(Transform) ? prefab.transform : prefab.AddComponent(type);
            }
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        internal static void Reset()
        {
            loaded.Clear();
        }
    }
}
