/*
 * Draws a floor tile with one quad showing a random cell of a 4×4 atlas. The texture is the one
 * named by the item's "TileName" property. The view is placed at the center of the item's rotated
 * footprint, and the quad at the image center plus the data offset. The UV table is static, shared
 * by all instances and rebuilt on every Awake.
 */
namespace Game
{
	using UnityEngine;
	using Common;
	using System.Collections.Generic;

	internal class FloorTileItemView : TileItemView
	{
		[SerializeField]
		private TileQuad tileQuad;
		private static Dictionary<int, Vector2[]> UV_MAP = new Dictionary<int, Vector2[]>();

		public override void Awake()
		{
			base.Awake ();
			Assertion.AssertNotNull (tileQuad);
			FloorTileItemView.PrepareUvMaps ();
		}

		public override void Init (TileItem tileItem, string tileLayer)
		{
			base.Init (tileItem, tileLayer);
			string tileName = tileItem.Data.GetProperty ("TileName");
			// The item id is passed to the assertion so that a missing TileName can be traced to
			// its data.
			Assertion.AssertNotEmpty (tileName, tileItem.Data.Id);
			int statingTile = tileItem.Data.GetPropertyAsInt ("TileStartingIndex");
			int count = tileItem.Data.GetPropertyAsInt ("TileCount");
			// The upper bound is excluded. With start 0 and count 16 any of the 16 cells can be
			// picked, and an index above 15 has no UV entry.
			int index = UnityEngine.Random.Range (statingTile, statingTile + count);
			tileQuad.CreateMesh (TileUtils.ResolveTileGrid ().TileWorldWidth, TileUtils.ResolveTileGrid ().TileWorldHeight);
			tileQuad.SetUvs (UV_MAP [index]);
			tileQuad.SetSortingLayer (tileLayer);
			Texture2D texture = StreamingTexturePool.RequestTexture (tileName);
			tileQuad.SetMaterial (MaterialPool.RequestMaterial(texture, "RequestMaterial"));

			Color color = ColorUtils.WHITE;
			color.a = tileItem.Data.Alpha;
			tileQuad.SetColor (color);

			Tile tile = TileUtils.ResolveTile (tileItem.MinPosition);

			TileItemLayout layout = new TileItemLayout ();
			ObjectOrientation.ResolveRotatedLayout (tileItem.Orientation, tileItem.Data, layout);

			Common.Math.IntVector2 maxPosition = new Common.Math.IntVector2();
			// This is the last cell of the rotated footprint. For example, min cell (3,3) with a
			// 2×1 layout gives (4,3).
			maxPosition.Set (tile.Cell.x + layout.Width - 1, tile.Cell.y + layout.Height - 1);

			Tile maxTile = TileUtils.ResolveTile (maxPosition);

			Vector3 pos = tile.Cell.CenterWorldPosition;
			// Halfway between the first and last cell centers gives the footprint center.
			pos.x += (maxTile.Cell.CenterWorldPosition.x - tile.Cell.CenterWorldPosition.x) / 2f;
			pos.y += (maxTile.Cell.CenterWorldPosition.y - tile.Cell.CenterWorldPosition.y) / 2f;
			transform.position = pos;

			Vector3 offset = tileItem.Data.ResolveOffset (tileItem.Orientation);
			// The offset is stored in tile units and converted to world units here.
			offset.x *= tile.Grid.TileWorldWidth;
			offset.y *= tile.Grid.TileWorldHeight;
			tileQuad.transform.position = TileUtils.ResolveImageCenter (tile, layout) + offset;
		}

		private static void PrepareUvMaps()
		{
			UV_MAP.Clear ();
			float cellSize = 1.0f/4.0f;
			for (int row = 0; row < 4; row++)
			{
				for (int col = 0; col < 4; col++)
				{
					// For example, key 5 is row 1, col 1, covering UV (0.25,0.25) to (0.5,0.5).
					// The corners are stored as min, (max x, min y), (min x, max y), max.
					int key = row * 4 + col;
					Vector2 u1 = new Vector2 (col*cellSize, row*cellSize);
					Vector2 u2 = new Vector2 ((col+1)*cellSize, (row+1)*cellSize);
					Vector2[] map = new Vector2[4];
					map[0] = u1;
					map[1] = new Vector2 (u2.x, u1.y);
					map[2] = new Vector2 (u1.x, u2.y);
					map[3] = u2;
					UV_MAP [key] = map;
				}
			}
		}
	}
}
