/*
 * Overwrites the existing mesh's vertices with the serialized array on Start, then recalculates
 * bounds and normals to match them.
 */
using UnityEngine;

class WallShadowMesh : MonoBehaviour
{
    [SerializeField]
    private MeshFilter meshFilter;

    [SerializeField]
    private Vector3[] vertices;

    private void Start()
    {
        meshFilter.mesh.vertices = vertices;

        meshFilter.mesh.RecalculateBounds();
        meshFilter.mesh.RecalculateNormals();
    }
}
