/* Stand-in for the engine's lighting components (Light, Projector, LensFlare): plain, they keep
   their settings. */
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
    }

    public sealed class Projector : Behaviour
    {
        public int ignoreLayers { get; set; }
    }

    public sealed class LensFlare : Behaviour
    {
    }
}
