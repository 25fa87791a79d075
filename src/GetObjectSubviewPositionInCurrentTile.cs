/*
 * GOAP action that finds the item on the named layer of the character's current tile. It writes
 * the position of one named subview of that item into result, adjusted for the object's
 * orientation. It fails when the tile, item or view is missing, when the item id differs or when
 * the object is inactive.
 */
namespace Game
{
	using Common;
	using GoapBrain;
	using UnityEngine;

	[Group("Game.Object")]
	public class GetObjectSubviewPositionInCurrentTile : ComponentAction<Character>
	{
		public NamedString objectId { get; set; }
		public NamedString layer { get; set; }
		public NamedString subviewName { get; set; }
		[EditorHint("Selection")]
		public NamedVector3 result { get; set; }

		public override GoapResult Start (GoapAgent agent)
		{
			base.Start (agent);
			Tile tile = TileUtils.ResolveTile (CachedComponent.WorldPosition);
			if (tile == null) return GoapResult.FAILED;
			TileItem item = tile.GetItem (layer.Value);
			if (item == null) return GoapResult.FAILED;
			if (item.Data.Id != objectId.Value) return GoapResult.FAILED; 
			if (!item.ObjectData.Active) return GoapResult.FAILED;
			TileItemView view = item.View as TileItemView;
			if (view == null) return GoapResult.FAILED;
			ObjectSubview objectSubview = view.GetComponent<ObjectSubview> ();
			Assertion.AssertNotEmpty (subviewName.Value);
			ObjectSubview.Subview subview = objectSubview.GetSubviewByName (subviewName.Value);
			// The orientation transform is applied before ViewPosition is read, so the result
			// matches how the object is rotated.
			subview.ApplyTransform (item.ObjectData.Orientation);
			result.Value = subview.ViewPosition;
			return GoapResult.SUCCESS;
		}
	}
}
