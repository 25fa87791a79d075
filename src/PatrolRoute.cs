using Common.Math;
using Common.Signal;
using GoapBrain;
using JalnoRix.AStar;

namespace Game
{
    /// <summary>
    /// Walks the janitor's route one leg per run, from waypoint to waypoint (round a loop, back and
    /// forth otherwise), telling the JanitorRoutePathProcessor of every tile reached. While the
    /// processor has found locations the route is left to clean them one by one: litter is
    /// carried (while the janitor can carry more), pee is removed, dirt is cleaned.
    /// </summary>
    [Common.Group("Game.Janitor")]
    internal class PatrolRoute : ComponentAction<Janitor>
    {
        private readonly PathMover pathMover = new PathMover("PatrolRoute", null);
        private readonly AStarPath<Tile> path = new AStarPath<Tile>();
        private JanitorRoutePathProcessor processor;
        private Route route;
        private int waypoint;
        private int step = 1;
        private bool cleaning;

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            if (processor == null)
            {
                processor = CachedComponent.GetComponent<JanitorRoutePathProcessor>();
                pathMover.Observer = processor;
            }
            pathMover.Reachability = CachedComponent.Character.Reachability;

            route = CachedComponent.GetComponent<RouteAgent>().Route;
            if (route == null)
            {
                return GoapResult.FAILED;
            }
            // A changed route may have fewer waypoints; it is then walked from its start.
            if (waypoint >= route.WaypointCount)
            {
                waypoint = 0;
                step = 1;
            }
            return Resume();
        }

        /// <summary>
        /// Succeeds on reaching the leg's waypoint, which becomes the next one's start.
        /// </summary>
        public override GoapResult Update(GoapAgent agent)
        {
            pathMover.Update();
            if (pathMover.HasFailed)
            {
                return GoapResult.FAILED;
            }

            if (cleaning)
            {
                if (!pathMover.IsDone)
                {
                    return GoapResult.RUNNING;
                }
                Clean(TileUtils.ResolveTile(processor.FrontmostLocation));
                processor.RemoveFrontmostLocation();
                cleaning = false;
                return Resume();
            }

            if (processor.SuspendRouteTraversal)
            {
                return Resume();
            }

            if (!pathMover.IsDone)
            {
                return GoapResult.RUNNING;
            }

            if (route.IsLoop)
            {
                // The last waypoint lies on the first, so the next round starts with the second.
                waypoint = waypoint + 1 < route.WaypointCount ? waypoint + 1 : 1;
            }
            else
            {
                if (waypoint + step < 0 || waypoint + step >= route.WaypointCount)
                {
                    step = -step;
                }
                waypoint += step;
            }
            return GoapResult.SUCCESS;
        }

        /// <summary>
        /// Heads for the frontmost found location (dropping unreachable ones), or else for the
        /// leg's waypoint.
        /// </summary>
        private GoapResult Resume()
        {
            while (processor.FoundLocationToClean())
            {
                if (WalkTo(processor.FrontmostLocation))
                {
                    cleaning = true;
                    return GoapResult.RUNNING;
                }
                processor.RemoveFrontmostLocation();
            }
            return WalkTo(route.GetWaypoint(waypoint)) ? GoapResult.RUNNING : GoapResult.FAILED;
        }

        private bool WalkTo(IntVector2 position)
        {
            Character character = CachedComponent.Character;
            Tile from = TileUtils.ResolveTile(character.WorldPosition);
            Tile to = TileUtils.ResolveTile(position);
            if (from == null || to == null)
            {
                return false;
            }
            path.Clear();
            from.Grid.ResolvePath(path, from, to, pathMover.Reachability);
            if (!path.Reachable)
            {
                return false;
            }
            pathMover.Start(character.SelfTransform, character.FinalMoveSpeed, path, to);
            return true;
        }

        private void Clean(Tile tile)
        {
            TileItem item = tile.GetItem("Items");
            if (item != null && item.Data.Id == "Litter" && CachedComponent.CanCarryLitter)
            {
                CachedComponent.CarryLitter(item.ObjectData.GetComponent<Litter>());
            }
            else if (item != null && item.Data.Id == "Pee")
            {
                Dispatch(GameSignals.REMOVE_OBJECT, item.ObjectData);
            }
            TileItem dirt = tile.GetItem("Dirt");
            if (dirt != null)
            {
                Dispatch(GameSignals.CLEAN_DIRT, dirt.ObjectData);
            }
        }

        private static void Dispatch(Signal signal, ObjectData objectData)
        {
            signal.ClearParameters();
            signal.AddParameter("ObjectData", objectData);
            signal.Dispatch();
        }
    }
}
