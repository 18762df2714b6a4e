/* Stand-in for the engine's Mesh: keeps the vertex data and the triangles of each sub-mesh. */
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] vertexArray = new Vector3[0];
        List<int[]> subMeshes = new List<int[]> { new int[0] };

        public Vector3[] vertices
        {
            get { return (Vector3[])vertexArray.Clone(); }
            set { vertexArray = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public int vertexCount
        {
            get { return vertexArray.Length; }
        }

        public Vector3[] normals { get; set; } = new Vector3[0];

        public Vector4[] tangents { get; set; } = new Vector4[0];

        public Color[] colors { get; set; } = new Color[0];

        public Vector2[] uv { get; set; } = new Vector2[0];

        public Vector2[] uv2 { get; set; } = new Vector2[0];

        public int subMeshCount
        {
            get { return subMeshes.Count; }
            set
            {
                int count = value < 1 ? 1 : value;
                while (subMeshes.Count < count)
                {
                    subMeshes.Add(new int[0]);
                }
                if (subMeshes.Count > count)
                {
                    subMeshes.RemoveRange(count, subMeshes.Count - count);
                }
            }
        }

        public int[] GetTriangles(int submesh)
        {
            return (int[])subMeshes[submesh].Clone();
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            subMeshes[submesh] = triangles == null ? new int[0] : (int[])triangles.Clone();
        }

        internal override Object CloneObject()
        {
            Mesh copy = (Mesh)base.CloneObject();
            copy.subMeshes = new List<int[]>(subMeshes);
            return copy;
        }
    }
}
