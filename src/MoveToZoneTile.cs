using Common;
using GoapBrain;

namespace Game
{
    /// <remarks>
    /// This action moves to a random position in the zone of type zoneType with the id zoneId.
    /// The resolved position should pass IsValid: by default no physical blocker or object, and
    /// reachable by the character.
    /// </remarks>
    [Group("Game.Zone")]
    public class MoveToZoneTile : PathMoverAction
    {
        private TileGrid grid;

        private Tile currentTile;
        private Tile targetTile;

        public NamedString zoneType { get; set; }

        public NamedInt zoneId { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            if (!Initialized)
            {
                Init(CachedComponent.Reachability);
            }

            grid = TileUtils.ResolveTileGrid();

            currentTile = grid.ResolveTileAtWorld(CachedComponent.WorldPosition);
            if (null == currentTile) return GoapResult.FAILED;

            var zone = ZoneManager.GetZoneWithId(zoneType.Value, zoneId.Value);
            if (null == zone) return GoapResult.FAILED;

            ResolveTargetTile(zone);
            if (null == targetTile) return GoapResult.FAILED;

            SetPath(currentTile, targetTile);
            Begin();

            return GoapResult.RUNNING;
        }

        /// <summary>
        /// Samples at most 51 random positions of the zone; targetTile stays null when none passes.
        /// </summary>
        private void ResolveTargetTile(Zone zone)
        {
            targetTile = null;
            for (int i = 0; i <= 50; i++)
            {
                var tile = grid.GetTile(zone.GetRandomPosition());
                if (IsValid(tile))
                {
                    targetTile = tile;
                    return;
                }
            }
        }

        protected virtual bool IsValid(Tile targetTile)
        {
            // The tile must be free of blockers and objects and connected to the agent's tile.
            // Subclasses can override this check.
            return !targetTile.HasPhysicalBlocker &&
                !targetTile.Contains("Objects") &&
                TileUtils.CanReach(currentTile, targetTile, CachedComponent);
        }
    }
}
