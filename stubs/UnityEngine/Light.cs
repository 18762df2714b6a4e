/* Stand-in for the engine's lighting components (Light, Projector, LensFlare): plain, they keep
   their settings. */
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;

        public float intensity { get; set; } = 1f;

        public float range { get; set; } = 10f;
    }

    public sealed class Projector : Behaviour
    {
        public int ignoreLayers { get; set; }

        public Material material { get; set; }
    }

    public sealed class LensFlare : Behaviour
    {
        public float brightness { get; set; } = 1f;
    }
}
