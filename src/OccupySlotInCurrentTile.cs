using Common;
using Common.Query;
using GoapBrain;

namespace Game
{
	/// <summary>
	/// Occupies the character slot of the tile the character stands on and remembers it under
	/// slotId, as CheckRecovery expects of the clinic bed. Fails where the tile has no slot or
	/// another character still lies in it; one that has walked away is released first.
	/// </summary>
	[Group("Game.Character")]
	public class OccupySlotInCurrentTile : ComponentAction<Character>
	{
		public NamedString slotId { get; set; }

		public override GoapResult Start(GoapAgent agent)
		{
			base.Start(agent);

			Tile tile = TileUtils.ResolveTile(CachedComponent.WorldPosition);
			if (tile == null)
			{
				return GoapResult.FAILED;
			}

			IQueryRequest request = QuerySystem.Start("GetCharacterSlotAtTilePosition");
			request.AddParameter("TilePosition", tile.Position);
			CharacterSlot slot = QuerySystem.Complete<CharacterSlot>(request);
			if (slot == null)
			{
				return GoapResult.FAILED;
			}

			slot.ReleaseIfOccupantHasGone();
			if (slot.Occupied && !slot.IsOccupiedBy(agent.gameObject))
			{
				return GoapResult.FAILED;
			}

			slot.Occupy(agent.gameObject);
			CachedComponent.RememberSlot(slotId.Value, slot);
			return GoapResult.SUCCESS;
		}
	}
}
