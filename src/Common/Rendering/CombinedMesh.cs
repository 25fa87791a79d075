using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Draws several meshes (quads) as one: Add the parts, Build the combined mesh, then change
    /// a part's UVs through its handle. Parts are placed by their position relative to this
    /// object; their rotation and scale are not applied.
    /// </summary>
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    public class CombinedMesh : MonoBehaviour
    {
        private readonly List<MeshPartHandle> parts = new List<MeshPartHandle>();
        private MeshFilter meshFilter;
        private MeshRenderer meshRenderer;
        private Transform selfTransform;
        private Vector2[] uvs = new Vector2[0];
        private Vector2[] uvs2 = new Vector2[0];
        private Color[] colors = new Color[0];

        private void Awake()
        {
            selfTransform = transform;
            meshFilter = GetComponent<MeshFilter>();
            Assertion.AssertNotNull(meshFilter);
            meshRenderer = GetComponent<MeshRenderer>();
            Assertion.AssertNotNull(meshRenderer);
        }

        public Transform SelfTransform
        {
            get { return selfTransform; }
        }

        /// <summary>
        /// Adds a part; it shows after the next Build.
        /// </summary>
        public MeshPartHandle Add(Transform source, Mesh mesh)
        {
            MeshPartHandle handle = new MeshPartHandle(source, mesh);
            parts.Add(handle);
            return handle;
        }

        /// <summary>
        /// Makes the combined mesh from the parts' current vertices, triangles, UVs and colors.
        /// </summary>
        public void Build()
        {
            List<Vector3> vertices = new List<Vector3>();
            List<int> triangles = new List<int>();
            List<Vector2> uvList = new List<Vector2>();
            List<Vector2> uv2List = new List<Vector2>();
            List<Color> colorList = new List<Color>();
            for (int i = 0; i < parts.Count; ++i)
            {
                MeshPartHandle part = parts[i];
                Vector3[] partVertices = part.Mesh.vertices;
                int count = partVertices.Length;
                part.VertexOffset = vertices.Count;
                Vector3 offset = part.Source.position - selfTransform.position;
                for (int v = 0; v < count; ++v)
                {
                    vertices.Add(partVertices[v] + offset);
                }
                foreach (int index in part.Mesh.triangles)
                {
                    triangles.Add(part.VertexOffset + index);
                }
                AddOrFill(uvList, part.Mesh.uv, count, default(Vector2));
                AddOrFill(uv2List, part.Mesh.uv2, count, default(Vector2));
                AddOrFill(colorList, part.Mesh.colors, count, Color.white);
            }
            uvs = uvList.ToArray();
            uvs2 = uv2List.ToArray();
            colors = colorList.ToArray();

            Mesh mesh = new Mesh();
            mesh.vertices = vertices.ToArray();
            mesh.triangles = triangles.ToArray();
            mesh.uv = uvs;
            mesh.uv2 = uvs2;
            mesh.colors = colors;
            meshFilter.mesh = mesh;
        }

        /// <summary>
        /// Removes every part and empties the combined mesh.
        /// </summary>
        public void Clear()
        {
            parts.Clear();
            uvs = new Vector2[0];
            uvs2 = new Vector2[0];
            colors = new Color[0];
            meshFilter.mesh = new Mesh();
        }

        /// <summary>
        /// Replaces the UVs of one built part, one per vertex of the part.
        /// </summary>
        public void SetUvs(MeshPartHandle handle, Vector2[] partUvs)
        {
            partUvs.CopyTo(uvs, handle.VertexOffset);
            meshFilter.mesh.uv = uvs;
        }

        /// <summary>
        /// Replaces the second UV set of one built part.
        /// </summary>
        public void SetUvs2(MeshPartHandle handle, Vector2[] partUvs)
        {
            partUvs.CopyTo(uvs2, handle.VertexOffset);
            meshFilter.mesh.uv2 = uvs2;
        }

        public void SetMaterial(Material material)
        {
            meshRenderer.material = material;
        }

        public void SetSortingLayer(string sortingLayerName)
        {
            meshRenderer.sortingLayerName = sortingLayerName;
        }

        /// <summary>
        /// Sets the alpha of every vertex color of the built mesh.
        /// </summary>
        public void SetAlpha(float alpha)
        {
            for (int i = 0; i < colors.Length; ++i)
            {
                colors[i].a = alpha;
            }
            meshFilter.mesh.colors = colors;
        }

        /// <summary>
        /// Adds the part's values, or the fallback for each vertex when the part has none.
        /// </summary>
        private static void AddOrFill<T>(List<T> target, T[] values, int count, T fallback)
        {
            for (int i = 0; i < count; ++i)
            {
                target.Add(values != null && values.Length == count ? values[i] : fallback);
            }
        }
    }
}
