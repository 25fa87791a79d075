/*
 * Builds a single-quad mesh on demand, then lets callers change its vertex colour, material,
 * sorting layer and UVs. CreateMesh must run first, because it fetches the MeshFilter and
 * MeshRenderer that every setter uses. Vertices run bottom-left, bottom-right, top-left,
 * top-right. Both UV sets and the horizontal flip depend on that order.
 */
using UnityEngine;
using Common;
using Common.Math;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class TileQuad : MonoBehaviour
{
    [SerializeField]
    private bool withUv2 = false;

    private MeshFilter meshFilter;
    private MeshRenderer meshRenderer;

    // Pivot is between 0.0 - 1.0
    [SerializeField]
    private Vector2 pivot = new Vector2(0.5f, 0.5f);

    /// <summary>
    /// One buffer shared by every instance and refilled with a single colour on each SetColor call.
    /// </summary>
    private static Color[] colors = new Color[4];

    private Color color;

    private Vector2[] flippedUv1 = new Vector2[4];
    private Vector2[] flippedUv2 = new Vector2[4];
        
    public void CreateMesh(float width, float height)
    {
        meshFilter = GetComponent<MeshFilter>();
        Assertion.AssertNotNull(meshFilter);
        
        Mesh mesh = new Mesh();
        meshFilter.mesh = mesh;

        // Shifts the quad so the pivot lands at the local origin. Pivot (0,0) gives offset
        // (0.5,0.5), which puts vertex 0 at (0,0) and vertex 3 at (width,height); the default
        // centre pivot gives no shift.
        Vector2 offset = new Vector2(0.5f, 0.5f) - pivot;
        Vector3[] vertices = new Vector3[4];

        float halfWidth = width * 0.5f;
        float halfHeight = height * 0.5f;

        vertices[0] = new Vector3(-halfWidth + offset.x * width, -halfHeight + offset.y * height);
        vertices[1] = new Vector3(halfWidth + offset.x * width, -halfHeight + offset.y * height);
        vertices[2] = new Vector3(-halfWidth + offset.x * width, halfHeight + offset.y * height);
        vertices[3] = new Vector3(halfWidth + offset.x * width, halfHeight + offset.y * height);

        mesh.vertices = vertices;

        SetColor(mesh, ColorUtils.WHITE);
        
        int[] triangles = new int[6];
        // Triangles 0-2-1 and 2-3-1 wind clockwise as seen from negative z, the side the normals
        // below point to.
        triangles[0] = 0;
        triangles[1] = 2;
        triangles[2] = 1;
        triangles[3] = 2;
        triangles[4] = 3;
        triangles[5] = 1;

        mesh.triangles = triangles;
        
        Vector3[] normals = new Vector3[4];

        for (int i = 0; i < normals.Length; ++i)
        {
            normals[i] = -Vector3.forward;
        }

        mesh.normals = normals;

        Vector2[] uvs = new Vector2[4];

        uvs[0] = new Vector2(0.0f, 0.0f);
        uvs[1] = new Vector2(1.0f, 0.0f);
        uvs[2] = new Vector2(0.0f, 1.0f);
        uvs[3] = new Vector2(1.0f, 1.0f);

        mesh.uv = uvs;

        if (withUv2)
        {
            // Essentially the same uvs
            Vector2[] uvs2 = new Vector2[uvs.Length];

            for (int i = 0; i < uvs.Length; ++i)
            {
                uvs2[i] = new Vector2(uvs[i].x, uvs[i].y);
            }

            mesh.uv2 = uvs2;
        }

        meshRenderer = GetComponent<MeshRenderer>();
        Assertion.AssertNotNull(meshRenderer);
    }

    public void SetColor(Color color)
    {
        // Relies on meshFilter, which is only set by CreateMesh and is null before it.
        TileQuad.SetColor(meshFilter.mesh, color);
    }
    private static void SetColor(Mesh mesh, Color color)
    {
        for (int i = 0; i < colors.Length; ++i)
        {
            colors[i] = color;
        }

        mesh.colors = colors;
    }
    public void SetMaterial(Material material)
    {
        meshRenderer.material = material;
    }
    public void SetSortingLayer(string sortingLayerName)
    {
        meshRenderer.sortingLayerName = sortingLayerName;
    }

    public void SetUvs(Vector2[] uvs)
    {
        meshFilter.mesh.uv = uvs;
    }
    public void SetUvs2(Vector2[] uvs)
    {
        meshFilter.mesh.uv2 = uvs;
    }
    public void FlipHorizontal()
    {
        FlipHorizontal(meshFilter.mesh.uv, flippedUv1);
        meshFilter.mesh.uv = flippedUv1;

        FlipHorizontal(meshFilter.mesh.uv2, flippedUv2);
        meshFilter.mesh.uv2 = flippedUv2;
    }

    private static void FlipHorizontal(Vector2[] source, Vector2[] target)
    {
        // Swaps the left and right columns of the four UVs (0 with 1, 2 with 3), so flipping twice
        // restores the original mapping. The target arrays belong to this instance and are reused
        // on every call.
        target[0] = source[1];
        target[1] = source[0];
        target[2] = source[3];
        target[3] = source[2];
    }

    public Vector2 Pivot
    {
        get { return pivot;  }
        set { pivot = value; }
    }
    public Mesh Mesh
    {
        get
        {
            if (meshFilter != null)
                return meshFilter.mesh;

            // Null until CreateMesh has fetched the MeshFilter.
            return null;
        }
    }
    public Color Color
    {
        get
        {
            return color;
        }

        set
        {
            color = value;
            // Pushes the new colour to all four vertices at once.
            this.SetColor(color);
        }
    }
}
