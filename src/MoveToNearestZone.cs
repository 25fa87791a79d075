/*
 * Sends the character along a path to a random free tile in the nearest zone of a type. Start
 * resolves the grid and the current tile, asks the zone manager for the nearest zone, and draws
 * random positions there until one passes IsValid. It then sets the path and runs the mover.
 * Subclasses can change the tile test through IsValid and read the grid through Grid.
 */
using Common;
using GoapBrain;
using Common.Math;
using Common.Utils;

using System;

namespace Game
{
    /// <remarks>
    /// This action moves to a random position in the nearest zone
    /// of type zoneType. The resolved position should have no physical blocker
    /// or object and should be reachable by the character.
    /// </remarks>
    [Group("Game.Zone")]
    public class MoveToNearestZone : PathMoverAction
    {
        /// <summary>
        /// Refreshed on every Start; the lambda in ResolveTargetTile and subclasses read it.
        /// </summary>
        private TileGrid grid;

        private Tile currentTile;
        private Tile targetTile;

        public NamedString zoneType { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            // Mover setup happens once, using the character's reachability data.
            if (!Initialized)
            {
                Init(CachedComponent.Reachability);
            }

            grid = TileUtils.ResolveTileGrid();

            currentTile = grid.ResolveTileAtWorld(CachedComponent.WorldPosition);
            if (null == currentTile) return GoapResult.FAILED;

            ResolveTargetTile();
            if (null == targetTile) return GoapResult.FAILED;

            SetPath(currentTile, targetTile);
            Begin();

            return GoapResult.RUNNING;
        }

        private void ResolveTargetTile()
        {
            // Cleared first so a failed search cannot reuse the tile from an earlier Start.
            targetTile = null;

            ZoneManager.GetNearestZone(zoneType.Value, currentTile.Position, zone =>
            {
                // Makes up to 51 draws, at iteration values 0 through 50. It returns true once the
                // field is set, or false when every draw fails.
                int iteration = 0;
                while (true)
                {
                    var targetTile = grid.GetTile(zone.GetRandomPosition());
                    if (IsValid(targetTile))
                    {
                        this.targetTile = targetTile;
                        return true;
                    }

                    iteration++;
                    if (iteration > 50)
                    {
                        break;
                    }
                }

                return false;
            });
        }

        /// <summary>
        /// The tile must have no physical blocker, no "Objects" layer, and must be reachable from
        /// currentTile.
        /// </summary>
        protected virtual bool IsValid(Tile targetTile)
        {
            return !targetTile.HasPhysicalBlocker &&
                !targetTile.Contains("Objects") &&
                TileUtils.CanReach(currentTile, targetTile, CachedComponent);
        }
    
        protected TileGrid Grid
        {
            get { return grid; }
        }
    }
}
