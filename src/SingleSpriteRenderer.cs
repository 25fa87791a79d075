/*
 * Gets the image path for the item's id through the "GetTileStreamingPath" query and caches the
 * created sprite under that path. It then takes a new object through the "RequestTileObject" query
 * by the name "EmptySprite", whose SpriteRenderer receives the sprite and the serialized tint.
 */
using System.Collections.Generic;
using System.IO;
using Common.Query;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Renders a tile by reading its image from disk once per path and placing it on a fresh pooled
    /// sprite object.
    /// </summary>
    [CreateAssetMenu(menuName="Academia/TileRenderer/SimpleSpriteRenderer")]
    internal class SingleSpriteRenderer : TileRenderer
    {
        [SerializeField]
        private Color tintColor = Common.ColorUtils.WHITE;

        private readonly Dictionary<string, Sprite> spriteCache = new Dictionary<string, Sprite>();

        public override void Render(TileItem tileItem)
        {
            string texturePath = ResolveStreamingPath(tileItem.Data.ItemId);
            Sprite sprite;
            // A cached sprite that Unity has since destroyed compares equal to null, so it is
            // loaded again instead of being reused.
            if (!spriteCache.TryGetValue(texturePath, out sprite) || sprite == null)
            {
                byte[] fileData = File.ReadAllBytes(texturePath);
                // The 2x2 size is only a starting size, since LoadImage resizes the texture to the
                // decoded image. The last argument enables mipmaps.
                Texture2D texture = new Texture2D(2, 2, TextureFormat.BGRA32, true);
                texture.LoadImage(fileData);
                // The pivot is the sprite center, and 768 pixels make one world unit, so a
                // 1536-pixel-wide image spans two units.
                sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 768.0f);
                spriteCache[texturePath] = sprite;
            }
            GameObject gameObject = GetNewEmptySprite();
            SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            spriteRenderer.sprite = sprite;
            spriteRenderer.color = tintColor;
        }

        private static string ResolveStreamingPath(string tileItemId)
        {
            IQueryRequest request = QuerySystem.Start("GetTileStreamingPath");
            request.AddParameter("ID", tileItemId);
            return QuerySystem.Complete<string>(request);
        }

        private static GameObject GetNewEmptySprite()
        {
            IQueryRequest request = QuerySystem.Start("RequestTileObject");
            request.AddParameter("Name", "EmptySprite");
            return QuerySystem.Complete<GameObject>(request);
        }
    }
}
