/*
 * Covers each occupied cell of a tile item's rotated footprint with a pooled "DismantleTile" quad
 * on the "Dismantle" sorting layer. The quads are drawn with the serialized material, whose main
 * texture is assigned in Awake. The swarm items of these quads are kept in a list so that Recycle
 * can return them before recycling the view itself.
 */
namespace Game
{
	using UnityEngine;
	using Common.Utils;

	internal class DismantleTileItemView : TileItemView
	{
		[SerializeField]
		private Material material;
		[SerializeField]
		private Texture2D texture;
		private SimpleList<SwarmItem> tileSwarms = new SimpleList<SwarmItem>();

		public override void Awake()
		{
			base.Awake ();
			Assertion.AssertNotNull (this.material);
			Assertion.AssertNotNull (this.texture);
			this.material.mainTexture = this.texture;
		}

		public override void Init (TileItem tileItem, string tileLayer)
		{
			base.Init (tileItem, tileLayer);
			TileItemLayout layout = new TileItemLayout ();
			ObjectOrientation.ResolveRotatedLayout (tileItem.Orientation, tileItem.Data, layout);
			Tile tile = TileUtils.ResolveTile (tileItem.MinPosition);
			TileGrid grid = tile.Grid;
			tileSwarms.Clear ();

			// i and j are offsets from the item's min cell within the rotated layout.
			for (int i = 0; i < layout.Width; i++) {
				for (int j = 0; j < layout.Height; j++) {
					int flag = layout.GetFlagValue (i, j);
					// Cells whose flag has no occupy bit get no quad, so an L-shaped layout is
					// covered only where it occupies.
					if (TileItemLayout.ContainsOccupyItem (flag)) {
						Tile otherTile = grid.GetTile (tile.Cell.x + i, 
							tile.Cell.y + j);
						GameObject tileObj = TileObjectPool.RequestTileObject ("DismantleTile");
						tileObj.transform.position = otherTile.Cell.CenterWorldPosition;
						TileQuad quad = tileObj.GetComponent<TileQuad> ();
						quad.CreateMesh (grid.TileWorldWidth, grid.TileWorldHeight);
						quad.SetMaterial (this.material);
						quad.SetSortingLayer ("Dismantle");
						SwarmItem swarmItem = tileObj.GetComponent<SwarmItem> ();
						Assertion.AssertNotNull (swarmItem);
						// The list is the only record of these pooled objects, and Recycle relies
						// on it.
						tileSwarms.Add (swarmItem);
					}
				}
			}
		}

		public override void Recycle()
		{
			// The swarm items are returned before base.Recycle so they go back to their pool along
			// with the view.
			for (int i = 0; i < tileSwarms.Count; i++) {
				tileSwarms [i].Recycle ();
			}
			tileSwarms.Clear ();
			base.Recycle ();
		}
	}
}
