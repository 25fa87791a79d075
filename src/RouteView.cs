/*
 * Draws one Route as pooled markers and lines. Registered as the route's observer in Init, it
 * reacts to waypoint and path events by creating, moving and recycling RoutePositionView and
 * RouteLineView objects under viewTransform. waypointViews runs parallel to the route's waypoints,
 * and lineViewMap keys each line by the index of the waypoint where its segment starts. Line
 * points come from the route's path tiles; when that path is unreachable, they come from an A*
 * search that ignores blockers, so a line still appears. pointsList is a scratch buffer reused for
 * every line, and each view receives an array copy of it. Init must run before any event, since
 * the handlers use route and viewPool.
 */
using System.Collections.Generic;
using Common;
using Common.Math;
using Common.Utils;
using UnityEngine;
using JalnoRix.AStar;

namespace Game {
    public class RouteView : AcademiaComponent, RouteObserver {

        [SerializeField]
        private Transform viewTransform;
        private PrefabManager viewPool;
        private SwarmItem swarm;
        private Route route;

        /// <summary>
        /// Entry i is the marker for route waypoint i.
        /// </summary>
        private SimpleList<RoutePositionView> waypointViews = 
            new SimpleList<RoutePositionView>();
        /// <summary>
        /// Key i is the line from waypoint i toward the next one. Clear, ShowAsNormal and
        /// ShowAsSelected read keys 0 to Count-1, which holds while the keys form a run starting at
        /// 0.
        /// </summary>
        private Dictionary<int, RouteLineView> lineViewMap = new Dictionary<int, RouteLineView>();
        private List<Vector3> pointsList = new List<Vector3>();
        /// <summary>
        /// Reused for each blocker-ignoring search, so no new path object is built per line.
        /// </summary>
        private AStarPath<Tile> aStarPath = new AStarPath<Tile>();

        private void Awake() {
            Assertion.AssertNotNull(viewTransform);
            swarm = GetComponent<SwarmItem>();
            Assertion.AssertNotNull(swarm);
        }

        /// <summary>
        /// Clears views left from a previous route before observing the new one.
        /// </summary>
        public void Init(Route route, PrefabManager viewPool) {
            Clear();
            this.route = route;
            this.route.AddObserver(this);
            this.viewPool = viewPool;
        }

        public void Clear() {
            for (int i = 0; i < waypointViews.Count; ++i) {
                waypointViews[i].Recycle();
            }
            waypointViews.Clear();
            ClearLineViews();
        }

        public void OnClose() {
            ResolveTerminalWaypointView();
        }

        /// <summary>
        /// Needs at least one marker. The last marker shows loop style for a looping route and
        /// back-and-forth style otherwise.
        /// </summary>
        private void ResolveTerminalWaypointView() {
            if (route.IsLoop) {
                waypointViews[waypointViews.Count - 1].ShowAsLoop();
                return;
            }
            waypointViews[waypointViews.Count - 1].ShowAsViceVersa();
        }

        public void OnWaypointAdded(IntVector2 position) {
            Tile tile = TileUtils.ResolveTile(position);
            GameObject go = viewPool.Request("RoutePositionView");
            go.transform.parent = viewTransform;
            go.transform.position = tile.Cell.CenterWorldPosition;
            RoutePositionView view = go.GetComponent<RoutePositionView>();
            view.Init(position, route.WaypointCount - 1);
            view.ShowAsWaypoint();
            Assertion.AssertNotNull(view);
            waypointViews.Add(view);

            if (route.WaypointCount > 1) {
                CreateLine(route.WaypointCount - 2);
            }
        }

        /// <summary>
        /// Removes the first marker at that position; later markers shift down one index.
        /// </summary>
        public void OnWaypointRemoved(IntVector2 position) {
            for (int i = 0; i < waypointViews.Count; ++i) {
                if (waypointViews[i].Position.Equals(position)) {
                    waypointViews[i].Recycle();
                    waypointViews.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Moves the marker and refreshes the end style if it is the last waypoint. It then redraws
        /// the incoming line (index-1) and the outgoing line (index); missing keys such as -1 are
        /// skipped by UpdateLine.
        /// </summary>
        public void OnWaypointUpdated(int index) {
            TileGrid grid = TileUtils.ResolveTileGrid();
            Tile tile = grid.GetTile(route.GetWaypoint(index));
            RoutePositionView view = waypointViews[index];
            view.transform.position = tile.Cell.CenterWorldPosition;

            if (index == route.WaypointCount - 1) {
                ResolveTerminalWaypointView();
            }

            UpdateLine(index - 1);
            UpdateLine(index);
        }

        /// <summary>
        /// Redraws only a line that already exists; the array copy keeps the view independent of
        /// the shared buffer.
        /// </summary>
        private void UpdateLine(int index) {
            RouteLineView view = lineViewMap.Find(index);
            if (view == null) {
                return;
            }
            PopulatePointsList(index);
            view.SetPositions(pointsList.ToArray());
        }

        /// <summary>
        /// Releases all child views before returning this object to its pool.
        /// </summary>
        public void Recycle() {
            Clear();
            swarm.Recycle();
        }

        public Route Route {
            get {
                return route;
            }
        }

        public void Hide() {
            viewTransform.gameObject.Deactivate();
        }

        public void Show() {
            viewTransform.gameObject.Activate();
        }

        public void OnPathAdded(int index) {
            CreateLine(index);
        }

        private void CreateLine(int startingIndex) {
            PopulatePointsList(startingIndex);
            CreateLine(startingIndex, pointsList.ToArray());
        }

        /// <summary>
        /// The path is looked up by the waypoint's position. A reachable path gives one point per
        /// tile center, in the tiles' order.
        /// </summary>
        private void PopulatePointsList(int startingIndex) {
            IntVector2 nextWaypoint = this.route.GetWaypoint(startingIndex);
            RoutePath path = this.route.GetRoutePath(nextWaypoint);

            Tile[] tiles = path.GetTiles();
            Assertion.AssertNotNull(tiles);

            if (path.Reachable) {
                this.pointsList.Clear();
                for (int i = 0; i < tiles.Length; ++i) {
                    this.pointsList.Add(tiles[i].Cell.CenterWorldPosition);
                }
                return;
            }
            PopulatePointsForUnreachablePath(startingIndex);
        }

        /// <summary>
        /// Needs a waypoint after waypointIndex. The search ignores blockers, so a line still joins
        /// the two waypoints; if even that finds no path, the list is left empty.
        /// </summary>
        private void PopulatePointsForUnreachablePath(int waypointIndex) {
            TileGrid grid = TileUtils.ResolveTileGrid();
            Tile start = grid.GetTile(route.GetWaypoint(waypointIndex));
            Tile end = grid.GetTile(route.GetWaypoint(waypointIndex + 1));

            PopulateLinePath(grid, start, end, aStarPath, IgnoreBlockerReachability.Instance,
                pointsList);
        }

        /// <summary>
        /// The line takes its path from the route by index. An older line at the same index is
        /// recycled and replaced, so each index holds one line.
        /// </summary>
        private void CreateLine(int index, Vector3[] points) {
            GameObject go = viewPool.Request("RouteLineView");
            go.transform.parent = viewTransform;

            RouteLineView view = go.GetComponent<RouteLineView>();
            RoutePath path = route.GetRoutePath(index);
            view.Init(path);
            view.SetPositions(points);
            view.ShowAsNormal();

            RouteLineView oldView = lineViewMap.Find(index);
            if (oldView == null) {
                lineViewMap[index] = view;
            } else {
                oldView.Recycle();
                lineViewMap[index] = view;
            }
        }

        private void ClearLineViews() {
            for (int i = 0; i < lineViewMap.Count; ++i) {
                lineViewMap[i].Recycle();
            }
            lineViewMap.Clear();
        }

        public void ShowAsNormal() {
            for (int i = 0; i < lineViewMap.Count; ++i) {
                lineViewMap[i].ShowAsNormal();
            }
        }

        public void ShowAsSelected() {
            for (int i = 0; i < lineViewMap.Count; ++i) {
                lineViewMap[i].ShowAsSelected();
            }
        }

        public void HideWaypoint(int index) {
            waypointViews[index].gameObject.Deactivate();
        }

        public void ShowWaypoint(int index) {
            waypointViews[index].gameObject.Activate();
        }

        public void HideLine(int index) {
            RouteLineView view = lineViewMap.Find(index);
            if (view != null) {
                view.Hide();
            }
        }

        public void ShowLine(int index) {
            RouteLineView view = lineViewMap.Find(index);
            if (view != null) {
                view.Show();
            }
        }

        public void ShowWaypointAsNormal(int waypointIndex) {
            waypointViews[waypointIndex].ShowAsNormal();
        }

        public void ShowWaypointAsHovered(int waypointIndex) {
            waypointViews[waypointIndex].ShowAsHovered();
        }

        public void ShowAllWaypointsAsNormal() {
            for (int i = 0; i < waypointViews.Count; ++i) {
                waypointViews[i].ShowAsNormal();
            }
        }

        public void ShowAllWaypointsAsHovered() {
            for (int i = 0; i < waypointViews.Count; ++i) {
                waypointViews[i].ShowAsHovered();
            }
        }

        public void OnPathUpdated(int waypointIndex) {
            UpdateLine(waypointIndex);
        }

        /// <summary>
        /// Returns an empty list at once when the two tiles carry different connection labels, or
        /// labels with different timestamps, so they are not labelled as connected. Only in the
        /// matching case does A* run with standard reachability.
        /// </summary>
        public static void PopulateLinePath(TileGrid grid, Tile start, Tile end,
                AStarPath<Tile> aStarPath, List<Vector3> positionList) {
            positionList.Clear();

            if (start.ConnectionLabelTimestamp != end.ConnectionLabelTimestamp) {
                return;
            }

            if (start.ConnectionLabel != end.ConnectionLabel) {
                return;
            }

            PopulateLinePath(grid, start, end, aStarPath, StandardReachability.Instance,
                positionList);
        }

        /// <summary>
        /// Clears the list first, so an unreachable result leaves it empty. Otherwise the list
        /// holds the start tile's center, followed by each tile NextPath returns after RestartPath
        /// while HasMorePath is true.
        /// </summary>
        private static void PopulateLinePath(TileGrid grid, Tile start, Tile end, 
                AStarPath<Tile> aStarPath,
                Reachability<Tile> reachability, List<Vector3> positionList) {

            positionList.Clear();

            aStarPath.Clear();
            grid.ResolvePath(aStarPath, start, end, reachability, false);
            if (aStarPath.Reachable) {
                positionList.Add(start.Cell.CenterWorldPosition);
                aStarPath.RestartPath();
                while (aStarPath.HasMorePath()) {
                    positionList.Add(aStarPath.NextPath().Cell.CenterWorldPosition);
                }
            }
        }
    }
}
