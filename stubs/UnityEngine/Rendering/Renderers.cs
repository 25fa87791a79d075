// Stands in for the engine's drawing parts (Shader, Material, Mesh, MeshFilter, Renderer, SpriteRenderer, TextMesh); they hold what they are given, a renderer its own copy of its material.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A named shader.</summary>
    public sealed class Shader : Object
    {
        /// <summary>The shader of that name.</summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    /// <summary>A shader with its values.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>The renderer Renderer.material made this copy for, or null.</summary>
        internal Renderer owner;

        /// <summary>A material drawn with the shader.</summary>
        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader.name;
        }

        /// <summary>A copy of the material.</summary>
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            values = new Dictionary<string, object>(source.values);
        }

        /// <summary>The shader.</summary>
        public Shader shader { get; set; }

        /// <summary>The main colour ("_Color").</summary>
        public Color color
        {
            get { return values.TryGetValue("_Color", out object value) ? (Color) value : Color.white; }
            set { values["_Color"] = value; }
        }

        /// <summary>The main texture ("_MainTex").</summary>
        public Texture mainTexture
        {
            get { return values.TryGetValue("_MainTex", out object value) ? (Texture) value : null; }
            set { values["_MainTex"] = value; }
        }

        /// <summary>Sets a named vector value.</summary>
        public void SetVector(string name, Vector4 value)
        {
            values[name] = value;
        }

        /// <summary>Sets a named texture.</summary>
        public void SetTexture(string name, Texture value)
        {
            values[name] = value;
        }
    }

    /// <summary>Triangles with their vertex data.</summary>
    public sealed class Mesh : Object
    {
        /// <summary>Vertex positions.</summary>
        public Vector3[] vertices { get; set; }

        /// <summary>Vertex normals.</summary>
        public Vector3[] normals { get; set; }

        /// <summary>Vertex colours.</summary>
        public Color[] colors { get; set; }

        /// <summary>First texture coordinates.</summary>
        public Vector2[] uv { get; set; }

        /// <summary>Second texture coordinates.</summary>
        public Vector2[] uv2 { get; set; }

        /// <summary>Vertex indices, three per triangle.</summary>
        public int[] triangles { get; set; }

        /// <summary>Recomputes the bounds; nothing is drawn here.</summary>
        public void RecalculateBounds()
        {
        }

        /// <summary>Recomputes the normals; nothing is drawn here.</summary>
        public void RecalculateNormals()
        {
        }
    }

    /// <summary>Holds the mesh of its object.</summary>
    public sealed class MeshFilter : Component
    {
        /// <summary>The mesh.</summary>
        public Mesh mesh { get; set; }
    }

    /// <summary>Base of the components that draw their object.</summary>
    public class Renderer : Component
    {
        /// <summary>Whether it draws.</summary>
        public bool enabled { get; set; } = true;

        private Material materialValue;

        /// <summary>The material it draws with; the first read makes the renderer its own copy of the one given, as the engine does.</summary>
        public Material material
        {
            get
            {
                if (materialValue != null && materialValue.owner != this)
                {
                    materialValue = new Material(materialValue) { owner = this };
                }
                return materialValue;
            }
            set { materialValue = value; }
        }

        /// <summary>The sorting layer.</summary>
        public string sortingLayerName { get; set; } = "Default";

        /// <summary>The order within the sorting layer.</summary>
        public int sortingOrder { get; set; }
    }

    /// <summary>Draws the object's mesh.</summary>
    public class MeshRenderer : Renderer
    {
    }

    /// <summary>Draws a sprite.</summary>
    public sealed class SpriteRenderer : Renderer
    {
        /// <summary>The sprite drawn.</summary>
        public Sprite sprite { get; set; }

        /// <summary>Tint.</summary>
        public Color color { get; set; } = Color.white;
    }

    /// <summary>Text drawn in the world.</summary>
    public sealed class TextMesh : Component
    {
        /// <summary>The text shown.</summary>
        public string text { get; set; }
    }
}
