/*
 * Builds a fixed twelve-vertex shadow mesh for one tile. Vertices 0–3 and 4–7 are two copies of
 * the same pivot-shifted rectangle, and 8–11 form a larger rectangle grown by antiCullingOffset on
 * every side. The shared TRIANGLES table fills each rectangle and joins copies 0–3 and 4–7 with
 * side strips. SetColors gives each group its own vertex colour, so both tables depend on this
 * vertex order.
 */
using UnityEngine;
using Common;
using Common.Math;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class TileShadowMesh : MonoBehaviour {
    private Mesh mesh;

    private MeshFilter meshFilter;
    private MeshRenderer meshRenderer;

    /// <summary>
    /// TRIANGLES uses indices 0 to 11 only, so this count and that table must change together.
    /// </summary>
    private const int VERTEX_COUNT = 12;

    /// <summary>
    /// Forty-two indices make fourteen triangles: two for each rectangle and eight joining vertices
    /// 0–3 to 4–7. The joining triangles have zero area as built, because the two copies coincide.
    /// </summary>
    private static readonly int[] TRIANGLES = {0, 2, 1, 2, 3, 1, 4, 6, 5, 6, 7, 5, 6, 2, 7, 7, 2, 3, 7, 1, 5, 7, 3, 1, 4, 0, 5, 0, 1, 5, 0, 4, 6, 0, 6, 2, 8, 10, 9, 10, 11, 9};
    
    // Pivot is between 0.0 - 1.0
    [SerializeField]
    private Vector2 pivot = new Vector2(0.5f, 0.5f);

    [SerializeField]
    private Vector2 antiCullingOffset = new Vector2(0.2f, 0.2f);
        
    /// <summary>
    /// Static buffer shared by all instances and refilled on each CreateMesh.
    /// </summary>
    private static Color[] COLORS = new Color[VERTEX_COUNT];

    public void CreateMesh(float width, float height)
    {
        meshFilter = GetComponent<MeshFilter>();
        Assertion.AssertNotNull(meshFilter);
        
        mesh = new Mesh();
        meshFilter.mesh = mesh;

        // The outer rectangle uses this same shift, based on the unenlarged width and height, so
        // all three groups stay centred on one point.
        Vector2 offset = new Vector2(0.5f, 0.5f) - pivot;
        Vector3[] vertices = new Vector3[VERTEX_COUNT];

        float halfWidth = width * 0.5f;
        float halfHeight = height * 0.5f;

        vertices[0] = new Vector3(-halfWidth + offset.x * width, -halfHeight + offset.y * height);
        vertices[1] = new Vector3(halfWidth + offset.x * width, -halfHeight + offset.y * height);
        vertices[2] = new Vector3(-halfWidth + offset.x * width, halfHeight + offset.y * height);
        vertices[3] = new Vector3(halfWidth + offset.x * width, halfHeight + offset.y * height);

        vertices[4] = new Vector3(-halfWidth + offset.x * width, -halfHeight + offset.y * height);
        vertices[5] = new Vector3(halfWidth + offset.x * width, -halfHeight + offset.y * height);
        vertices[6] = new Vector3(-halfWidth + offset.x * width, halfHeight + offset.y * height);
        vertices[7] = new Vector3(halfWidth + offset.x * width, halfHeight + offset.y * height);

        // The full enlarged width, e.g. width 1 and offset 0.2 give 1.4, so the outer quad spans ±0.7.
        float widthWithOffset = width + (antiCullingOffset.x * 2);
        float halfWidthWithOffset = widthWithOffset * 0.5f;

        float heightWithOffset = height + (antiCullingOffset.y * 2);
        float halfHeightWithOffset = heightWithOffset * 0.5f;

        vertices[8] = new Vector3(-halfWidthWithOffset + offset.x * width, -halfHeightWithOffset + offset.y * height);
        vertices[9] = new Vector3(halfWidthWithOffset + offset.x * width, -halfHeightWithOffset + offset.y * height);
        vertices[10] = new Vector3(-halfWidthWithOffset + offset.x * width, halfHeightWithOffset + offset.y * height);
        vertices[11] = new Vector3(halfWidthWithOffset + offset.x * width, halfHeightWithOffset + offset.y * height);

        mesh.vertices = vertices;

        SetColors(mesh);
        
        mesh.triangles = TRIANGLES;
        
        Vector3[] normals = new Vector3[VERTEX_COUNT];

        for (int i = 0; i < normals.Length; ++i)
        {
            normals[i] = -Vector3.forward;
        }

        mesh.normals = normals;

        meshRenderer = GetComponent<MeshRenderer>();
        Assertion.AssertNotNull(meshRenderer);
    }

    /// <summary>
    /// Null until CreateMesh runs.
    /// </summary>
    public Mesh Mesh
    {
        get
        {
            return mesh;
        }
    }

    private static void SetColors(Mesh mesh)
    {
        COLORS[0] = ColorUtils.WHITE;
        COLORS[1] = ColorUtils.WHITE;
        COLORS[2] = ColorUtils.WHITE;
        COLORS[3] = ColorUtils.WHITE;

        // The inner copy is white, the second copy is (0,1,1,1) with red removed, and the outer
        // rectangle is white with zero alpha.
        Color evenOutEdge = new Color(0, 1f, 1f, 1f);
        // Set even out edges
        COLORS[4] = evenOutEdge;
        COLORS[5] = evenOutEdge;
        COLORS[6] = evenOutEdge;
        COLORS[7] = evenOutEdge;

        Color blurEdge = new Color(1f, 1f, 1f, 0);
        // Set blur edges
        COLORS[8] = blurEdge;
        COLORS[9] = blurEdge;
        COLORS[10] = blurEdge;
        COLORS[11] = blurEdge;

        mesh.colors = COLORS;
    }
}
