/* Stand-in for the engine's LayerMask: layer names get stable numbers, the engine's built-in
   ones first, then each new name the next free number on first use. */
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly List<string> layerNames = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        int mask;

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            int index = layerNames.IndexOf(layerName);
            if (index >= 0)
            {
                return index;
            }
            if (layerNames.Count >= 32)
            {
                return -1;
            }
            layerNames.Add(layerName);
            return layerNames.Count - 1;
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask result = new LayerMask();
            result.mask = intVal;
            return result;
        }
    }
}
