using UnityEngine;

namespace Common
{
    /// <summary>
    /// One part added to a CombinedMesh: where its vertices lie in the combined mesh.
    /// </summary>
    public class MeshPartHandle
    {
        internal MeshPartHandle(Transform source, Mesh mesh)
        {
            Source = source;
            Mesh = mesh;
        }

        internal Transform Source { get; private set; }

        internal Mesh Mesh { get; private set; }

        /// <summary>
        /// Index of the part's first vertex in the combined mesh, set by Build.
        /// </summary>
        internal int VertexOffset { get; set; }
    }
}
