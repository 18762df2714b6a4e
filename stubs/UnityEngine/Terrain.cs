/* Stand-in for the engine's Terrain: no terrain is ever loaded, so activeTerrain is null. */
namespace UnityEngine
{
    public sealed class Terrain : Behaviour
    {
        public static Terrain activeTerrain
        {
            get
            {
                foreach (Object found in EngineHost.FindObjects(typeof(Terrain)))
                {
                    return (Terrain)found;
                }
                return null;
            }
        }

        public float SampleHeight(Vector3 worldPosition)
        {
            return 0f;
        }
    }
}
