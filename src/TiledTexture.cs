/*
 * Turns a tiled-texture XML description into named UV quads on a square-cell atlas. Parse fetches
 * the atlas through StreamingTexturePool, derives each cell's UV size from the cell length in
 * pixels, and stores four corners per Entry element. GetUvs returns a named quad, and GetRandomUvs
 * returns any stored quad.
 */
using Common;
using Common.Xml;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game
{
    public class TiledTexture
    {
        private string id;
        private Texture2D texture;
        private float uvWidth;
        private float uvHeight;

        private readonly Dictionary<string, Vector2[]> uvMap = new Dictionary<string, Vector2[]>();

        public void Parse(string xml)
        {
            SimpleXmlReader reader = new SimpleXmlReader();
            SimpleXmlNode mapNode = reader.Read(xml).FindFirstNodeInChildren("TiledTexture");
            this.id = mapNode.GetAttribute("id");

            string textureId = mapNode.GetAttribute("textureId");
            texture = StreamingTexturePool.RequestTexture(textureId);
            Assertion.AssertNotNull(texture);

            int length = mapNode.GetAttributeAsInt("length");
            // Example: length 64 on a 256x128 texture gives a cell UV size of 0.25 by 0.5.
            uvWidth = (float) length / texture.width;
            Assertion.Assert(uvWidth > 0f);
            uvHeight = (float) length / texture.height;
            Assertion.Assert(uvHeight > 0f);

            foreach(SimpleXmlNode entryNode in mapNode.Children)
            {
                if("Entry".Equals(entryNode.TagName))
                {
                    ParseEntry(entryNode);
                }
            }
        }

        private void ParseEntry(SimpleXmlNode node)
        {
            string name = node.GetAttribute("name");
            int x = node.GetAttributeAsInt("x");
            int y = node.GetAttributeAsInt("y");

            // Continuing the example, cell x = 1, y = 1 spans UVs (0.25, 0.5) to (0.5, 1.0).
            Vector2 min = new Vector2(x * uvWidth, y * uvHeight);
            Vector2 max = new Vector2((x + 1) * uvWidth, (y + 1) * uvHeight);

            Vector2[] uvs = new Vector2[4];

            // Corner order is min corner, max-x, max-y, then the opposite corner.
            uvs[0] = min;
            uvs[1] = new Vector2(max.x, min.y);
            uvs[2] = new Vector2(min.x, max.y);
            uvs[3] = max;
        
            // A repeated entry name replaces the earlier quad.
            uvMap[name] = uvs;
        }

        public Vector2[] GetUvs(string entryName)
        {
            Vector2[] value = uvMap.Find(entryName);
            Assertion.AssertNotNull(value, entryName);
            return value;
        }

        public Vector2[] GetRandomUvs()
        {
            // Random.Range with int arguments excludes the upper bound, so any stored entry can be
            // picked.
            int value = UnityEngine.Random.Range(0, uvMap.Count);
            return uvMap.ElementAt(value).Value;
        }

        public string Id => id;
        public Texture2D Texture => texture;
    }
}
