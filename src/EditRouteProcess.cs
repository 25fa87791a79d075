/*
 * Lets the player drag one waypoint of an existing route to a new tile. When not dragging, it
 * highlights the hovered route and waypoint, and a left press on a waypoint starts a drag. While
 * dragging, every tile change re-checks validity and redraws the two preview lines to the
 * neighbouring waypoints. Releasing the button writes the waypoint only if the release tile is
 * valid. The drag state is shared by Process, ProcessDragging, IsValidPosition and the line and
 * view helpers: selectedRoute, waypointIndex, the cached neighbour tiles and currentPosition. The
 * route manager is queried lazily on the first frame that has a tile.
 */
using System.Collections.Generic;
using Common.Math;
using Common.Query;
using JalnoRix.AStar;
using UnityEngine;

namespace Game
{
    internal class EditRouteProcess : InputProcessAdapter
    {
        private readonly TileSelector tileSelector;
        private readonly RoutePositionView positionView;
        private readonly RouteLineView[] lineViews;
        private readonly RouteType routeType;

        /// <summary>
        /// Queried in Start; Process reads it before anything else, so Start must run first.
        /// </summary>
        private TileGrid grid;
        private RouteManager routeManager;
        private bool dragging;
        private Route hoveredRoute;
        private int hoveredWaypointIndex;
        private Route selectedRoute;
        /// <summary>
        /// Last tile the drag was processed on, so work is redone only when the pointer moves to
        /// another tile.
        /// </summary>
        private readonly IntVector2 currentPosition = new IntVector2();
        /// <summary>
        /// Index of the waypoint being dragged, or -1 when no drag is active.
        /// </summary>
        private int waypointIndex = -1;
        private Tile previousWaypointTile;
        private Tile nextWaypointTile;
        /// <summary>
        /// Reused path buffers that RouteView.PopulateLinePath fills on each line update.
        /// </summary>
        private readonly AStarPath<Tile> aStarPath = new AStarPath<Tile>();
        private readonly List<Vector3> linePositions = new List<Vector3>();

        public EditRouteProcess(TileSelector tileSelector, RoutePositionView positionView, RouteLineView[] lineViews, RouteType routeType)
        {
            this.tileSelector = tileSelector;
            this.positionView = positionView;
            this.lineViews = lineViews;
            // Index 0 is the line to the previous waypoint and index 1 the line to the next one,
            // so at least two views are needed.
            Assertion.Assert(this.lineViews.Length >= 2);
            HideLines();
            this.routeType = routeType;
            Assertion.AssertNotNull(this.routeType);
        }

        private void HideLines()
        {
            for (int i = 0; i < lineViews.Length; i++)
            {
                lineViews[i].Hide();
            }
        }

        public override void Start()
        {
            grid = QuerySystem.Query<TileGrid>("GetTileGrid");
            Assertion.AssertNotNull(grid);
            GameSignals.CANCEL_OPEN_ROUTE.Dispatch();
            GameSignals.DISABLE_CLOSE_ROUTE.Dispatch();

            tileSelector.MoveToMousePosition();
            tileSelector.Hide();
        }

        public override void Process()
        {
            tileSelector.MoveToMousePosition();
            Tile tile = grid.GetTile(tileSelector.CurrentPosition);

            // Frames where the pointer has no tile are skipped entirely, whether or not a drag is
            // in progress.
            if (tile == null)
                return;

            CacheRequiredObjects();

            if (dragging)
            {
                ProcessDragging(tile);
            }
            else
            {
                Route route = routeManager.GetRouteAt(routeType, tileSelector.CurrentPosition);
                ProcessHoveredRoute(route);

                // The hovered highlight is cleared before the drag takes over the route's display.
                if (Input.GetMouseButtonDown(0) && route != null && route.Type == routeType)
                {
                    ClearHoveredWaypoint();
                    dragging = true;
                    currentPosition.Set(tileSelector.CurrentPosition);
                    selectedRoute = route;
                    waypointIndex = selectedRoute.GetIndex(tileSelector.CurrentPosition);
                    // On a loop, index 0 is redirected to the last waypoint, so the drag moves the
                    // closing point. For example, a loop with 5 waypoints edits index 4, whose
                    // previous neighbour is index 3 and which has no next neighbour.
                    if (waypointIndex == 0 && selectedRoute.IsLoop)
                    {
                        waypointIndex = selectedRoute.WaypointCount - 1;
                    }

                    CacheNeighborWaypoints();
                    routeManager.HideWaypoint(selectedRoute, waypointIndex);
                    routeManager.ShowAsSelected(selectedRoute);
                    tileSelector.Show();
                    // Shown 1-based: index 4 displays as 5.
                    positionView.SetNumber(waypointIndex + 1);
                    positionView.ShowNumber();
                    ResolveWaypointView(tile);
                    UpdateLinePaths(tile);
                }
            }
        }

        /// <summary>
        /// The first waypoint has no previous tile and the last has no next tile. A null neighbour
        /// hides its preview line and skips its reachability check.
        /// </summary>
        private void CacheNeighborWaypoints()
        {
            if (waypointIndex > 0)
            {
                previousWaypointTile = grid.GetTile(selectedRoute.GetWaypoint(waypointIndex - 1));
            }
            else
            {
                previousWaypointTile = null;
            }

            if (waypointIndex < selectedRoute.WaypointCount - 1)
            {
                nextWaypointTile = grid.GetTile(selectedRoute.GetWaypoint(waypointIndex + 1));
            }
            else
            {
                nextWaypointTile = null;
            }
        }

        private void ProcessHoveredRoute(Route route)
        {
            if (hoveredRoute == route)
                return;

            if (hoveredRoute != null)
            {
                ClearHoveredWaypoint();
            }

            hoveredRoute = route;

            if (hoveredRoute != null)
            {
                // Index of the waypoint under the pointer, kept so ClearHoveredWaypoint can
                // restore that same waypoint later.
                hoveredWaypointIndex = route.GetIndex(tileSelector.CurrentPosition);
                routeManager.ShowAsSelected(hoveredRoute);
                routeManager.ShowWaypointAsHovered(hoveredRoute, hoveredWaypointIndex);
            }
        }

        private void ClearHoveredWaypoint()
        {
            if (hoveredRoute != null)
            {
                routeManager.ShowAsNormal(hoveredRoute);
                routeManager.ShowWaypointAsNormal(hoveredRoute, hoveredWaypointIndex);
            }
        }

        private void CacheRequiredObjects()
        {
            if (routeManager == null)
            {
                routeManager = Common.Query.QuerySystem.Query<RouteManager>("GetRouteManager");
                Assertion.AssertNotNull(routeManager);
            }
        }

        /// <summary>
        /// Release ends the drag. The waypoint is updated only for a valid tile, and is shown again
        /// and drag state reset either way, so an invalid release leaves the route unchanged.
        /// </summary>
        private void ProcessDragging(Tile tile)
        {
            if (Input.GetMouseButtonUp(0))
            {
                dragging = false;
                tileSelector.Hide();

                if (IsValidPosition(tile))
                {
                    // The release tile, the one just checked, is written.
                    currentPosition.Set(tileSelector.CurrentPosition);
                    routeManager.UpdateWaypoint(selectedRoute, waypointIndex, currentPosition);
                }

                routeManager.ShowWaypoint(selectedRoute, waypointIndex);
                routeManager.ShowAsNormal(selectedRoute);
                HideLines();
                selectedRoute = null;
                waypointIndex = -1;
                return;
            }

            // Staying on the same tile skips revalidation and path searching for that frame.
            if (tile.Position.Equals(currentPosition))
                return;

            currentPosition.Set(tileSelector.CurrentPosition);

            if (IsValidPosition(tile))
            {
                MarkAsValid(tile);
            }
            else
            {
                MarkAsInvalid();
            }
        }

        private void MarkAsValid(Tile targetTile)
        {
            tileSelector.MarkAsValid();
            ResolveWaypointView(targetTile);
            UpdateLinePaths(targetTile);
        }

        private void UpdateLinePaths(Tile targetTile)
        {
            if (previousWaypointTile == null)
            {
                PreviousWaypointLine.Hide();
            }
            else
            {
                UpdateLine(previousWaypointTile, targetTile, PreviousWaypointLine);
            }

            if (nextWaypointTile == null)
            {
                NextWaypointLine.Hide();
            }
            else
            {
                UpdateLine(targetTile, nextWaypointTile, NextWaypointLine);
            }
        }

        private RouteLineView PreviousWaypointLine => lineViews[0];

        private RouteLineView NextWaypointLine => lineViews[1];

        /// <summary>
        /// Hides the line when no connected path exists between the two tiles, rather than drawing
        /// a partial path.
        /// </summary>
        private void UpdateLine(Tile start, Tile end, RouteLineView line)
        {
            RouteView.PopulateLinePath(grid, start, end, aStarPath, linePositions);

            if (aStarPath.Reachable)
            {
                line.SetPositions(linePositions.ToArray());
                line.ShowAsSelected();
                line.Show();
            }
            else
            {
                line.Hide();
            }
        }

        /// <summary>
        /// Only the last waypoint shows loop or back-and-forth. Dropping it on the first waypoint's
        /// tile closes a loop, and any other tile shows the route going back the way it came.
        /// </summary>
        private void ResolveWaypointView(Tile tile)
        {
            if (waypointIndex == selectedRoute.WaypointCount - 1)
            {
                if (selectedRoute.FirstWaypoint.Equals(tile.Position))
                {
                    positionView.ShowAsLoop();
                }
                else
                {
                    positionView.ShowAsViceVersa();
                }
            }
            else
            {
                positionView.ShowAsWaypoint();
            }
        }

        private void MarkAsInvalid()
        {
            tileSelector.MarkAsInvalid();
            positionView.ShowAsUnreachable();
            HideLines();
        }

        /// <summary>
        /// A tile with a physical blocker is rejected. So is another spot already used by a route
        /// of this type, unless the dragged waypoint is the last one and the target is the route's
        /// first waypoint, which closes a loop. Keeping the waypoint's own tile always passes that
        /// check. Both neighbours must then be reachable by connection in route order, previous to
        /// target and target to next.
        /// </summary>
        private bool IsValidPosition(Tile targetTile)
        {
            if (targetTile.HasPhysicalBlocker)
                return false;

            IntVector2 currentWaypoint = selectedRoute.GetWaypoint(waypointIndex);

            if (!currentWaypoint.Equals(targetTile.Position))
            {
                if (routeManager.HasRoutePosition(routeType, targetTile.Position))
                {
                    if (waypointIndex < selectedRoute.WaypointCount - 1)
                        return false;

                    if (!selectedRoute.FirstWaypoint.Equals(targetTile.Position))
                        return false;
                }
            }

            if (previousWaypointTile != null && !TileUtils.CanReachByConnection(previousWaypointTile, targetTile))
            {
                return false;
            }

            if (nextWaypointTile != null && !TileUtils.CanReachByConnection(targetTile, nextWaypointTile))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// False during a drag, so the drag is not reported as suspendable while the pointer
        /// crosses UI.
        /// </summary>
        public override bool SuspendIfOverUi => !dragging;

        public override bool CloseSubPanelsBeforeStart => false;

        public override void Pause()
        {
            ClearHoveredWaypoint();
        }
    }
}
