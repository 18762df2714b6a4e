/* Stand-in for the engine's MeshFilter: holds the mesh a renderer would draw. */
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }
}
