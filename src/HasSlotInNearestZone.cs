using Common;
using GoapBrain;

namespace Game
{
	/// <summary>
	/// Targets the usable zone of the type nearest to the character instead of a zoneId set from
	/// outside, and remembers a free slot there as HasSlotInZone does.
	/// </summary>
	[Group("Game.Zone")]
	public class HasSlotInNearestZone : HasSlotInZone
	{
		protected override bool Resolve(GoapAgent agent)
		{
			CacheComponent(agent);

			Tile tile = TileUtils.ResolveTile(CachedComponent.WorldPosition);
			if (tile == null)
			{
				return false;
			}

			Zone zone = ZoneManager.GetNearestZone(zoneType.Value, tile.Position, candidate => candidate.IsUsable);
			if (zone == null)
			{
				return false;
			}

			zoneId.Value = zone.Id;
			return base.Resolve(agent);
		}
	}
}
