/* Stand-in for the engine's AssetBundle: there are no bundle files, so loading one from a file
   that does not exist gives null as the engine does; an existing file gives an empty bundle. */
using System.IO;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        public static AssetBundle CreateFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            AssetBundle bundle = new AssetBundle();
            bundle.name = Path.GetFileNameWithoutExtension(path);
            return bundle;
        }
    }
}
