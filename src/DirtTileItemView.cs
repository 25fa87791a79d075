/*
 * Draws dirt on a tile item with three stacked quads that share the "DirtTiles" texture. Each quad
 * shows a randomly chosen cell of a 4×4 atlas. Init sets up and places all three the same way and
 * hides the level 2 and level 3 quads. UpdateDirt then shows one, two or three quads depending on
 * which DirtData thresholds the dirt value reaches. The UV table is static, shared by all
 * instances and rebuilt on every Awake.
 */
namespace Game
{
	using UnityEngine;
	using Common;
	using System.Collections.Generic;

	internal class DirtTileItemView : TileItemView
	{
		[SerializeField]
		private TileQuad tileQuad;
		[SerializeField]
		private TileQuad tileQuadLevel2;
		[SerializeField]
		private TileQuad tileQuadLevel3;
		/// <summary>
		/// Keys 0 to 15 index atlas cells as row * 4 + col, and each maps to the four UV corners of
		/// that cell.
		/// </summary>
		private static Dictionary<int, Vector2[]> UV_MAP = new Dictionary<int, Vector2[]>();
		private const string DIRT = "DirtTiles";

		public override void Awake()
		{
			base.Awake ();
			Assertion.AssertNotNull (tileQuad);
			Assertion.AssertNotNull (tileQuadLevel2);
			Assertion.AssertNotNull (tileQuadLevel3);
			DirtTileItemView.PrepareUvMaps ();
		}

		public override void ResetStates()
		{
			base.ResetStates ();
			tileQuad.gameObject.SetActive (false);
			tileQuadLevel2.gameObject.SetActive (false);
			tileQuadLevel3.gameObject.SetActive (false);
		}

		public override void Init (TileItem tileItem, string tileLayer)
		{
			base.Init (tileItem, tileLayer);
			int statingTile = tileItem.Data.GetPropertyAsInt ("TileStartingIndex");
			int count = tileItem.Data.GetPropertyAsInt ("TileCount");
			// Random.Range with int arguments excludes the upper bound. With start 4 and count 4
			// the index is 4 to 7, which is row 1 of the atlas. An index above 15 has no UV_MAP
			// entry.
			int index = UnityEngine.Random.Range (statingTile, statingTile + count);
			tileQuad.CreateMesh (TileUtils.ResolveTileGrid ().TileWorldWidth, TileUtils.ResolveTileGrid ().TileWorldHeight);
			tileQuad.SetUvs (UV_MAP [index]);
			tileQuad.SetSortingLayer (tileLayer);
			Texture2D texture = StreamingTexturePool.RequestTexture (DIRT);
			tileQuad.SetMaterial (MaterialPool.RequestMaterial(texture, "RequestMaterial"));

			Color color = ColorUtils.WHITE;
			color.a = tileItem.Data.Alpha;
			tileQuad.SetColor (color);

			Tile tile = TileUtils.ResolveTile (tileItem.MinPosition);

			TileItemLayout layout = new TileItemLayout ();
			ObjectOrientation.ResolveRotatedLayout (tileItem.Orientation, tileItem.Data, layout);

			Common.Math.IntVector2 maxPosition = new Common.Math.IntVector2();
			// This is the last cell covered by the rotated layout. For example, min cell (10,5)
			// with width 2 and height 3 gives (11,7).
			maxPosition.Set (tile.Cell.x + layout.Width - 1, tile.Cell.y + layout.Height - 1);

			Tile maxTile = TileUtils.ResolveTile (maxPosition);

			Vector3 pos = tile.Cell.CenterWorldPosition;
			// Halfway between the first and last cell centers is the center of the whole
			// footprint. For example, center x values of 0 and 2 put the view at x 1.
			pos.x += (maxTile.Cell.CenterWorldPosition.x - tile.Cell.CenterWorldPosition.x) / 2f;
			pos.y += (maxTile.Cell.CenterWorldPosition.y - tile.Cell.CenterWorldPosition.y) / 2f;
			transform.position = pos;

			Vector3 offset = tileItem.Data.ResolveOffset (tileItem.Orientation);
			// The data offset is in tile units and is scaled here into world units before it is
			// added to the image center.
			offset.x *= tile.Grid.TileWorldWidth;
			offset.y *= tile.Grid.TileWorldHeight;
			tileQuad.transform.position = TileUtils.ResolveImageCenter (tile, layout) + offset;

			// Each overlay layer rolls its own random index, so the three quads can show different
			// atlas cells.
			this.InitQuad (tileItem, tileLayer, tileQuadLevel2);
			this.InitQuad (tileItem, tileLayer, tileQuadLevel3);
		}

		private void InitQuad(TileItem tileItem, string tileLayer, TileQuad tileQuad)
		{
			int statingTile = tileItem.Data.GetPropertyAsInt ("TileStartingIndex");
			int count = tileItem.Data.GetPropertyAsInt ("TileCount");
			int index = UnityEngine.Random.Range (statingTile, statingTile + count);
			tileQuad.CreateMesh (TileUtils.ResolveTileGrid ().TileWorldWidth, TileUtils.ResolveTileGrid ().TileWorldHeight);
			tileQuad.SetUvs (UV_MAP [index]);
			tileQuad.SetSortingLayer (tileLayer);
			Texture2D texture = StreamingTexturePool.RequestTexture (DIRT);
			tileQuad.SetMaterial (MaterialPool.RequestMaterial(texture, "RequestMaterial"));

			Color color = ColorUtils.WHITE;
			color.a = tileItem.Data.Alpha;
			tileQuad.SetColor (color);

			Tile tile = TileUtils.ResolveTile (tileItem.MinPosition);

			TileItemLayout layout = new TileItemLayout ();
			ObjectOrientation.ResolveRotatedLayout (tileItem.Orientation, tileItem.Data, layout);

			Common.Math.IntVector2 maxPosition = new Common.Math.IntVector2();
			maxPosition.Set (tile.Cell.x + layout.Width - 1, tile.Cell.y + layout.Height - 1);

			Tile maxTile = TileUtils.ResolveTile (maxPosition);

			Vector3 pos = tile.Cell.CenterWorldPosition;
			pos.x += (maxTile.Cell.CenterWorldPosition.x - tile.Cell.CenterWorldPosition.x) / 2f;
			pos.y += (maxTile.Cell.CenterWorldPosition.y - tile.Cell.CenterWorldPosition.y) / 2f;
			// This sets the view position again, to the same value Init computed, because the
			// inputs are the same.
			transform.position = pos;

			Vector3 offset = tileItem.Data.ResolveOffset (tileItem.Orientation);
			offset.x *= tile.Grid.TileWorldWidth;
			offset.y *= tile.Grid.TileWorldHeight;
			tileQuad.transform.position = TileUtils.ResolveImageCenter (tile, layout) + offset;
			// The overlay stays hidden until UpdateDirt reaches its level.
			tileQuad.gameObject.SetActive (false);
		}

		public void UpdateDirt(float dirtValue)
		{
			// The highest threshold is tested first, so each level also shows every lower quad. A
			// value at or above DIRT_LEVEL2 but below DIRT_LEVEL3 shows tileQuad and
			// tileQuadLevel2 only.
			if (dirtValue >= DirtData.DIRT_LEVEL3) {
				tileQuad.gameObject.SetActive (true);
				tileQuadLevel2.gameObject.SetActive (true);
				tileQuadLevel3.gameObject.SetActive (true);
			} else if (dirtValue >= DirtData.DIRT_LEVEL2) {
				tileQuad.gameObject.SetActive (true);
				tileQuadLevel2.gameObject.SetActive (true);
				tileQuadLevel3.gameObject.SetActive (false);
			} else if (dirtValue >= DirtData.DIRT_LEVEL1) {
				tileQuad.gameObject.SetActive (true);
				tileQuadLevel2.gameObject.SetActive (false);
				tileQuadLevel3.gameObject.SetActive (false);
			} else {
				tileQuad.gameObject.SetActive (false);
				tileQuadLevel2.gameObject.SetActive (false);
				tileQuadLevel3.gameObject.SetActive (false);
			}
		}

		private static void PrepareUvMaps()
		{
			UV_MAP.Clear ();
			float cellSize = 1.0f/4.0f;
			for (int row = 0; row < 4; row++)
			{
				for (int col = 0; col < 4; col++)
				{
					// For example, key 6 is row 1, col 2, with u1 (0.5,0.25) and u2 (0.75,0.5).
					int key = row * 4 + col;
					Vector2 u1 = new Vector2 (col*cellSize, row*cellSize);
					Vector2 u2 = new Vector2 ((col+1)*cellSize, (row+1)*cellSize);
					Vector2[] map = new Vector2[4];
					// The corners are stored in this order: min, (max x, min y), (min x, max y),
					// max.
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
