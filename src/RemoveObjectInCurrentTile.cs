/*
 * GOAP action that requests removal of the object on the named layer of the character's current
 * tile by dispatching REMOVE_OBJECT with its ObjectData. An empty layer slot or an inactive object
 * counts as success, since nothing is left to remove. A missing tile or a different object id
 * fails.
 */
namespace Game
{
	using Common;
	using GoapBrain;

	[Group("Game.Object")]
	public class RemoveObjectInCurrentTile : ComponentAction<Character>
	{
		public NamedString objectId { get; set; }
		public NamedString layer { get; set; }

		public override GoapResult Start (GoapAgent agent)
		{
			base.Start (agent);
			Tile tile = TileUtils.ResolveTile (CachedComponent.WorldPosition);
			if (tile == null) return GoapResult.FAILED;
			TileItem item = tile.GetItem (layer.Value);
			if (item == null) return GoapResult.SUCCESS;
			if (item.Data.Id != objectId.Value) return GoapResult.FAILED;
			if (!item.ObjectData.Active) return GoapResult.SUCCESS;
			Common.Signal.Signal sig = GameSignals.REMOVE_OBJECT;
			// The signal is a shared static object, so parameters left from an earlier dispatch
			// are cleared first.
			sig.ClearParameters ();
			sig.AddParameter ("ObjectData", item.ObjectData);
			sig.Dispatch ();
			return GoapResult.SUCCESS;
		}
	}
}
