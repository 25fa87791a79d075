/*
 * Sends the character along a path to a random position in the first EnterExitZone. Start
 * initialises the path mover once with the character's reachability, resolves the current tile and
 * queries the zone, then begins moving and reports RUNNING. It fails when the character is off the
 * grid or no such zone exists.
 */
using Common;
using Common.Query;

using GoapBrain;

using JalnoRix.AStar;

using UnityEngine;


namespace Game {
    [Common.Group("Game.Character")]
    class MoveToExit : PathMoverAction {
        private TileGrid tileGrid;

        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);

            if (!Initialized) {
                Init(CachedComponent.Reachability);
            }

            tileGrid = TileUtils.ResolveTileGrid();

            Tile current = tileGrid.ResolveTileAtWorld(CachedComponent.WorldPosition);
            if (current == null) {
                return GoapResult.FAILED;
            }

            IQueryRequest query = QuerySystem.Start("GetFirstZone");
            query.AddParameter("ZoneType", "EnterExitZone");
			Zone zoneData = QuerySystem.Complete<Zone>(query);
			if (zoneData == null) {
				return GoapResult.FAILED;
			}

			Tile target = TileUtils.ResolveTile(zoneData.GetRandomPosition());
            SetPath(current, target);
            Begin();

            return GoapResult.RUNNING;
        }

        /// <summary>
        /// Fails as soon as the character stands off the grid; otherwise the base mover advances
        /// along the path.
        /// </summary>
        public override GoapResult Update(GoapAgent agent) {
            Tile current = tileGrid.ResolveTileAtWorld(CachedComponent.WorldPosition);
            if (current == null) {
                return GoapResult.FAILED;
            }

            return base.Update(agent);
        }
    }
}
