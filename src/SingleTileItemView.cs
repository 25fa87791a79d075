/*
 * Sets up a tile item's sprite from a streaming texture fetched through the query system by the
 * item's data id. It tints the sprite, places it at the center of the item's tile cell, and may
 * set its sorting layer.
 */
using Common;
using Common.Query;
using UnityEngine;

namespace Game {
	class SingleTileItemView : TileItemView {
		[SerializeField]
		private SpriteRenderer spriteRenderer;
	
		[SerializeField]
		private Color tintColor = ColorUtils.WHITE;
		
		public override void Init(TileItem tileItem, string tileLayer) {
			base.Init(tileItem, tileLayer);
			Assertion.AssertNotNull(spriteRenderer);
			var request = QuerySystem.Start("RequestStreamingTexture");
			request.AddParameter("ID", tileItem.Data.Id);
			var texture = QuerySystem.Complete<Texture2D>(request);
			// At 64*12 = 768 pixels per unit, a 768-pixel-wide texture spans one world unit.
			var sprite = Sprite.Create(texture,new Rect(0,0,texture.width,texture.height), new Vector2(0.5f,0.5f), 64*12);
			spriteRenderer.sprite = sprite;
			spriteRenderer.color = tintColor;
			var tile = TileUtils.ResolveTile(tileItem.Position);
			transform.position = tile.Cell.CenterWorldPosition;
			if(!string.IsNullOrEmpty(tileItem.Data.SortingLayerName.Trim())) {
				spriteRenderer.sortingLayerName = tileLayer;
			}
		}
	}
}
