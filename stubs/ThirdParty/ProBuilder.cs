// Stand-in for ProBuilder2.Common (pb_Object, pb_ShapeGenerator, pb_IntArray): a cube with real vertices and vertex colours.
using UnityEngine;

namespace ProBuilder2.Common
{
    public class pb_IntArray
    {
        public int[] array;
        public pb_IntArray(int[] array) { this.array = array; }
    }

    // Four vertices per face (24 for a cube); each corner's coincident vertices form one shared group.
    public class pb_Object : MonoBehaviour
    {
        Color[] c;
        public Vector3[] vertices { get; private set; }
        public pb_IntArray[] sharedIndices { get; private set; }
        public Color[] colors => (Color[])c.Clone();
        public void SetColors(Color[] colors) => c = (Color[])colors.Clone();
        /// <summary>
        /// Only vertices and colours reach the mesh, with no triangles, normals or UVs, so nothing
        /// can draw; ProBuilder's generated cube arrives as a renderable mesh.
        /// </summary>
        public void Refresh() { var f = GetComponent<MeshFilter>(); if (f != null) { var m = f.sharedMesh ?? (f.sharedMesh = new Mesh()); m.vertices = vertices; m.colors = c; } }

        internal void Build(Vector3[] v)
        {
            vertices = v;
            c = new Color[v.Length];
            for (int i = 0; i < c.Length; i++) c[i] = Color.white;
            var groups = new System.Collections.Generic.List<System.Collections.Generic.List<int>>();
            var keys = new System.Collections.Generic.List<Vector3>();
            for (int i = 0; i < v.Length; i++)
            {
                int k = keys.FindIndex(p => p == v[i]);
                if (k < 0) { keys.Add(v[i]); groups.Add(new System.Collections.Generic.List<int>()); k = keys.Count - 1; }
                groups[k].Add(i);
            }
            sharedIndices = groups.ConvertAll(g => new pb_IntArray(g.ToArray())).ToArray();
        }
    }

    public static class pb_ShapeGenerator
    {
        // A cube of the given size centred on its object's origin, on a new GameObject with a MeshFilter.
        public static pb_Object CubeGenerator(Vector3 size)
        {
            Vector3 h = size * 0.5f;
            int[][] faces = { new[] { 0, 1, 3, 2 }, new[] { 4, 6, 7, 5 }, new[] { 0, 4, 5, 1 }, new[] { 2, 3, 7, 6 }, new[] { 0, 2, 6, 4 }, new[] { 1, 5, 7, 3 } };
            var v = new Vector3[24];
            for (int f = 0; f < 6; f++)
                for (int i = 0; i < 4; i++)
                {
                    int k = faces[f][i];
                    v[f * 4 + i] = new Vector3((k & 4) != 0 ? h.x : -h.x, (k & 2) != 0 ? h.y : -h.y, (k & 1) != 0 ? h.z : -h.z);
                }
            var go = new GameObject("Cube");
            go.AddComponent<MeshFilter>();
            var pb = go.AddComponent<pb_Object>();
            pb.Build(v);
            pb.Refresh();
            return pb;
        }
    }
}
