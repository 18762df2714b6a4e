/* Stand-in for the engine's Resources: the game's data files ship in a Resources folder beside
   the program (src/Resources), and a path that names one of them, with any extension, loads it as
   a TextAsset. Any other path gives a blank placeholder of the asked type, named after the path,
   the same one for the same path and type. A GameObject (or a component of one) is a prefab
   placeholder outside the scene; a TextAsset has empty text. An untyped Load of no data file gives
   a GameObject placeholder. */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static Object Load(string path)
        {
            return Load(path, DataFile(path) != null ? typeof(TextAsset) : typeof(GameObject));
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

        static string DataFile(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path ?? string.Empty));
            if (!Directory.Exists(folder))
            {
                return null;
            }
            string[] files = Directory.GetFiles(folder, Path.GetFileName(path) + ".*");
            return files.Length > 0 ? files[0] : null;
        }

        static Object CreatePlaceholder(string path, Type type)
        {
            string file = type == typeof(TextAsset) ? DataFile(path) : null;
            if (file != null)
            {
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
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
