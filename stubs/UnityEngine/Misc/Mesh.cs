// Stand-in for UnityEngine's Mesh and MeshFilter: the mesh holds its vertex data; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] v = new Vector3[0], n = new Vector3[0];
        Color[] c = new Color[0];
        List<int[]> subs = new List<int[]> { new int[0] };
        public Vector3[] vertices { get => (Vector3[])v.Clone(); set => v = (Vector3[])value.Clone(); }
        public Vector3[] normals { get => (Vector3[])n.Clone(); set => n = (Vector3[])value.Clone(); }
        public Color[] colors { get => (Color[])c.Clone(); set => c = (Color[])value.Clone(); }
        public int[] triangles { get => GetTriangles(0); set => SetTriangles(value, 0); }
        public int subMeshCount { get => subs.Count; set { while (subs.Count < value) subs.Add(new int[0]); subs.RemoveRange(value, subs.Count - value); } }
        public int[] GetTriangles(int submesh) => (int[])subs[submesh].Clone();
        public void SetTriangles(int[] triangles, int submesh) => subs[submesh] = (int[])triangles.Clone();
        internal Mesh Copy() => new Mesh { name = name, v = v, n = n, c = c, subs = new List<int[]>(subs) };
    }

    public sealed class MeshFilter : Component
    {
        bool own;
        public Mesh sharedMesh { get; set; }
        // Unity: reading mesh gives this filter its own copy of the shared mesh (a new one if none).
        public Mesh mesh
        {
            get { if (!own || sharedMesh == null) { sharedMesh = sharedMesh == null ? new Mesh() : sharedMesh.Copy(); own = true; } return sharedMesh; }
            set { sharedMesh = value; own = true; }
        }
    }
}
