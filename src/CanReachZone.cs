using Common;
using GoapBrain;
using Common.Math;
using Common.Utils;

namespace Game
{
	/// <remarks>
	/// Given a zone as type, this condition performs a check whether
	/// the current tile (the one the game object is currently on) and
	/// one of the tiles with random offset in the zone are connected
	/// as labels, so indicating that the agent can reach to the fetched
	/// tile in the zone.
	/// </remarks>
	[Group("Game.Zone")]
	public class CanReachZone : GoapBrain.ComponentConditionResolver<Game.Character>
	{
		private SimpleList<Zone> zoneList;

		/// <summary>
		/// Number of random tiles sampled per zone when looking for an unblocked tile.
		/// </summary>
		private const int TRY_COUNT = 10;

		public NamedString zoneType { get; set; }

		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);
			// The zone type id must name a known ZoneType, which the assertion checks.
			Assertion.AssertNotNull(ZoneType.ConvertFromId(zoneType.Value), zoneType.Value);

			if (null == zoneList)
			{
				zoneList = ZoneManager.GetZonesOfType(zoneType.Value);
				if (null == zoneList)
				{
					return false;
				}
			}

			var grid = TileUtils.ResolveTileGrid();
			var currentTile = grid.ResolveTileAtWorld(CachedComponent.WorldPosition);
			if (null == currentTile) return false;

			for (int i = 0; i < zoneList.Count; i++)
			{
				Tile targetTile = ResolveZoneTile(zoneList[i], grid);
				if (null == targetTile) continue;

				// Two tiles are reachable from each other when they share a connection label from
				// the same labeling pass, which is what the timestamp identifies. Labels from
				// different passes are not compared.
				if (targetTile.ConnectionLabelTimestamp == currentTile.ConnectionLabelTimestamp &&
					targetTile.ConnectionLabel == currentTile.ConnectionLabel)
				{
					return true;
				}
			}

			return false;
		}

		private Tile ResolveZoneTile(Zone zone, TileGrid grid)
		{
			for (int i = 0; i < TRY_COUNT; i++)
			{
				var positionObject = zone.GetRandomPosition();

				var tile = grid.GetTile(positionObject);
				// Blocked tiles are skipped. After 10 blocked samples the zone counts as
				// unreachable for this check.
				if (tile.HasPhysicalBlocker) continue;

				return tile;
			}

			return null;
		}
	}
}
