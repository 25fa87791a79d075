using System.Collections.Generic;
using Common.Math;
using JalnoRix.AStar;

namespace Game {
    /// <summary>
    /// A patrol route: waypoints in drawing order and one RoutePath per leg, where leg i runs from
    /// waypoint i to waypoint i + 1. A route whose last waypoint lies on its first one is a loop;
    /// any other is walked back and forth. Observers hear of every change after it is made.
    /// </summary>
    public class Route {

        private int id;
        private RouteType type;
        private bool active;

        private readonly List<IntVector2> waypoints = new List<IntVector2>();
        private readonly List<RoutePath> paths = new List<RoutePath>();
        private readonly List<RouteObserver> observers = new List<RouteObserver>();

        /// <summary>
        /// Covers every waypoint and every tile of every leg.
        /// </summary>
        private readonly IntAabb2 boundingBox = new IntAabb2();
        private readonly AStarPath<Tile> aStarPath = new AStarPath<Tile>();

        /// <summary>
        /// Loaded routes are made with new and get their id and type from the save.
        /// </summary>
        public Route() {
            active = true;
        }

        /// <summary>
        /// Routes come from a pool, so everything of a previous use is dropped here.
        /// </summary>
        public void Init(int id, RouteType type) {
            this.id = id;
            this.type = type;
            active = true;
            waypoints.Clear();
            paths.Clear();
            observers.Clear();
            boundingBox.Empty();
        }

        [Persist]
        public int Id {
            get { return id; }
            set { id = value; }
        }

        public RouteType Type {
            get { return type; }
        }

        /// <summary>
        /// The route type's id, as the save holds it.
        /// </summary>
        [Persist]
        public int TypeId {
            get { return type.Id; }
            set { type = RouteType.Convert(value); }
        }

        /// <summary>
        /// False once the route is cancelled or deleted; rerouting skips it.
        /// </summary>
        public bool Active {
            get { return active; }
        }

        public void Deactivate() {
            active = false;
        }

        public void AddObserver(RouteObserver observer) {
            observers.Add(observer);
        }

        /// <summary>
        /// The drawing is finished; the waypoints decide whether it is a loop.
        /// </summary>
        public void Close() {
            for (int i = 0; i < observers.Count; ++i) {
                observers[i].OnClose();
            }
        }

        /// <summary>
        /// Worked out from the waypoints each time, so moving the last waypoint onto or off the
        /// first one changes it.
        /// </summary>
        public bool IsLoop {
            get { return waypoints.Count > 1 && FirstWaypoint.Equals(LastWaypoint); }
        }

        public int WaypointCount {
            get { return waypoints.Count; }
        }

        public IntVector2 GetWaypoint(int index) {
            return waypoints[index];
        }

        public IntVector2 FirstWaypoint {
            get { return waypoints[0]; }
        }

        public IntVector2 LastWaypoint {
            get { return waypoints[waypoints.Count - 1]; }
        }

        /// <summary>
        /// The position is copied, since callers pass positions they keep changing. From the second
        /// waypoint on, the leg from the previous one is searched before observers are told.
        /// </summary>
        public void AddWaypoint(IntVector2 position) {
            waypoints.Add(new IntVector2(position.x, position.y));

            if (waypoints.Count > 1) {
                paths.Add(new RoutePath());
                ResolvePath(paths.Count - 1);
            }

            UpdateBoundingBox();

            for (int i = 0; i < observers.Count; ++i) {
                observers[i].OnWaypointAdded(position);
            }
        }

        /// <summary>
        /// Both legs touching the waypoint are searched again.
        /// </summary>
        public void UpdateWaypoint(int index, IntVector2 position) {
            waypoints[index].Set(position);

            if (index > 0) {
                ResolvePath(index - 1);
            }

            if (index < paths.Count) {
                ResolvePath(index);
            }

            UpdateBoundingBox();

            for (int i = 0; i < observers.Count; ++i) {
                observers[i].OnWaypointUpdated(index);
            }
        }

        /// <summary>
        /// The first waypoint at the position, so the shared tile of a loop gives 0; -1 when none.
        /// </summary>
        public int GetIndex(IntVector2 position) {
            for (int i = 0; i < waypoints.Count; ++i) {
                if (waypoints[i].Equals(position)) {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Whether the position is the last waypoint, where clicking again ends a back-and-forth
        /// route.
        /// </summary>
        public bool IsTerminalPosition(IntVector2 position) {
            return waypoints.Count > 0 && LastWaypoint.Equals(position);
        }

        /// <summary>
        /// The leg starting at the waypoint with that index.
        /// </summary>
        public RoutePath GetRoutePath(int index) {
            return paths[index];
        }

        /// <summary>
        /// The leg starting at the waypoint on that position.
        /// </summary>
        public RoutePath GetRoutePath(IntVector2 waypoint) {
            return paths[GetIndex(waypoint)];
        }

        /// <summary>
        /// Tiles in the leg; 0 when it could not be searched through.
        /// </summary>
        public int GetPathCount(int index) {
            return paths[index].Count;
        }

        /// <summary>
        /// Searches the leg again and tells observers.
        /// </summary>
        public void UpdatePath(int index) {
            ResolvePath(index);

            for (int i = 0; i < observers.Count; ++i) {
                observers[i].OnPathUpdated(index);
            }
        }

        /// <summary>
        /// Searches the leg again only if it passes through the new blocker.
        /// </summary>
        public void UpdateBlockedPath(int index, IntVector2 blockerPosition) {
            if (paths[index].Contains(blockerPosition)) {
                UpdatePath(index);
            }
        }

        public void UpdateBoundingBox() {
            boundingBox.Empty();

            for (int i = 0; i < waypoints.Count; ++i) {
                boundingBox.AddToContain(waypoints[i]);
            }

            for (int i = 0; i < paths.Count; ++i) {
                Tile[] tiles = paths[i].GetTiles();
                for (int t = 0; t < tiles.Length; ++t) {
                    boundingBox.AddToContain(tiles[t].Position);
                }
            }
        }

        public bool IsInsideBoundingBox(IntVector2 position) {
            return !boundingBox.IsEmpty &&
                   position.x >= boundingBox.Min.x && position.x <= boundingBox.Max.x &&
                   position.y >= boundingBox.Min.y && position.y <= boundingBox.Max.y;
        }

        /// <summary>
        /// Fills the leg with its start tile and the tiles walked to its end; an unreachable end
        /// leaves it empty and marked unreachable.
        /// </summary>
        private void ResolvePath(int index) {
            TileGrid grid = TileUtils.ResolveTileGrid();
            Tile start = grid.GetTile(waypoints[index]);
            Tile end = grid.GetTile(waypoints[index + 1]);
            RoutePath path = paths[index];
            path.Clear();

            aStarPath.Clear();
            grid.ResolvePath(aStarPath, start, end, StandardReachability.Instance);

            if (aStarPath.Reachable) {
                path.Add(start);
                aStarPath.RestartPath();
                while (aStarPath.HasMorePath()) {
                    path.Add(aStarPath.NextPath());
                }
            }

            path.Reachable = aStarPath.Reachable;
        }
    }
}
