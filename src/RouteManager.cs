/*
 * Manages the player's routes. Signals drive one open route through creation, waypoint additions
 * and closing, after which the route and its view move into maps keyed by id and by route, and
 * into a waypoint index per route type. Closed routes are written to and read back from XML, with
 * each waypoint stored as an Entry element. While playing, a coroutine drains queues of added and
 * removed blocking objects and recomputes affected route segments a step per frame. It also
 * retries segments that currently have no path. Object events are queued only after
 * deserialization finishes, and the tile grid used for path work is fetched at that same point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Math;
using Common.Query;
using Common.Signal;
using Common.Utils;
using Common.Xml;
using JalnoRix.AStar;
using UnityEngine;
using Signal = Common.Signal.Signal;

namespace Game {
    public sealed class RouteManager : SignalHandlerAcademiaComponent {
        /// <summary>
        /// Writes a Route's properties as an XML element; Serialize calls Start and End around each
        /// route's properties and positions.
        /// </summary>
        private static readonly InstanceWriter ROUTE_WRITER = new InstanceWriter(typeof(Route));

        /// <summary>
        /// Fills a Route's properties from its XML node in LoadRoute; waypoints are read separately
        /// from the Entry children.
        /// </summary>
        private static readonly InstanceLoader ROUTE_LOADER = new InstanceLoader(typeof(Route));

        [SerializeField]
        private PrefabManager viewPool;

        /// <summary>
        /// The route currently being drawn. It stays out of routeMap until CloseRoute hands it
        /// over, and it is null when nothing is being drawn.
        /// </summary>
        private Route openRoute;
        private RouteView openRouteView;
        /// <summary>
        /// Preview line from the open route's last waypoint to the hovered tile; it is requested
        /// once from the pool and reused for every later open route.
        /// </summary>
        private RouteLineView openLineView;
        /// <summary>
        /// False from PROCESS_LOAD until DESERIALIZATION_DONE. While it is false, object added and
        /// removed events are dropped, so loading a save does not queue blocker checks.
        /// </summary>
        private bool loaded;
        /// <summary>
        /// Set on DESERIALIZATION_DONE and used for tile lookups in the preview line and in the
        /// unreachable-segment check.
        /// </summary>
        private TileGrid grid;

        private const string ENTRY = "Entry";
        private const string X = "x";
        private const string Y = "y";

        /// <summary>
        /// Closed routes by id. Serialize writes only these, so an unfinished open route is not
        /// saved.
        /// </summary>
        private Dictionary<int, Route> routeMap = new Dictionary<int, Route>();
        private Dictionary<Route, RouteView> viewMap = new Dictionary<Route, RouteView>();

        // Keep track of which routes pass through a certain position.
        private RouteWaypointMap waypointMap = new RouteWaypointMap();

        /// <summary>
        /// NewRoute takes routes from here. ClearAll, DeleteRoute and ReleaseOpenRoute return
        /// routes here, including routes that LoadRoute created with new.
        /// </summary>
        private Pool<Route> pool = new Pool<Route>();
        /// <summary>
        /// Issues route ids; LoadRoute reserves each loaded id so that later generated ids avoid
        /// it.
        /// </summary>
        private IdGenerator idGenerator = new IdGenerator();

        /// <summary>
        /// Objects queued by the signal handlers; each pass of the coroutine takes at most one
        /// object from each queue.
        /// </summary>
        private Queue<ObjectData> newObjectQueue = new Queue<ObjectData>();
        private Queue<ObjectData> removedObjectQueue = new Queue<ObjectData>();

        /// <summary>
        /// Scratch A* state and point buffer, reused for every preview redraw.
        /// </summary>
        private AStarPath<Tile> aStarPath = new AStarPath<Tile>();
        private List<Vector3> linePositions = new List<Vector3>();

        /// <summary>
        /// The tile currently being processed as a blocker. It is set before each
        /// UpdatePathDueToBlocker or UpdatePathDueToRemovedBlocker call, which read it across their
        /// yields.
        /// </summary>
        private IntVector2 blockerPosition = new IntVector2();

        /// <summary>
        /// Snapshot of routeMap that the coroutines iterate, so routes added or deleted while they
        /// are paused do not change the collection being enumerated; routes that are not Active are
        /// skipped.
        /// </summary>
        private Dictionary<int, Route> traversalCopy = new Dictionary<int, Route>();

        protected override void Awake() {
            base.Awake();

            Assertion.AssertNotNull(viewPool);

            AddSignalListener(GameSignals.OPEN_NEW_ROUTE, OpenNewRoute);
            AddSignalListener(GameSignals.ADD_ROUTE_POSITION, AddRoutePosition);
            AddSignalListener(GameSignals.CLOSE_ROUTE, CloseRoute);
            AddSignalListener(GameSignals.CLEAR_ALL, ClearAll);
            AddSignalListener(GameSignals.SHOW_ROUTES, ShowRoutes);
            AddSignalListener(GameSignals.HIDE_ROUTES, HideRoutes);
            AddSignalListener(GameSignals.CLOSE_ROUTING_PANEL, HideRoutes);
            AddSignalListener(GameSignals.CLOSE_ALL_PANELS, HideRoutes);
            AddSignalListener(GameSignals.PROCESS_LOAD, OnProcessLoad);
            AddSignalListener(GameSignals.DESERIALIZATION_DONE, OnDeserializationDone);
            AddSignalListener(GameSignals.REDRAW_OPEN_LINE_ROUTE, RedrawOpenLineRoute);
            AddSignalListener(GameSignals.HIDE_OPEN_LINE_ROUTE, HideOpenLineRoute);
            AddSignalListener(GameSignals.CANCEL_OPEN_ROUTE, CancelOpenRoute);
            AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
            AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectRemoved);

            // The GetOpenRoute query asserts that a route is open, so it should only be asked
            // while a route is being drawn.
            QuerySystem.RegisterResolver("GetOpenRoute", request => {
                Assertion.AssertNotNull(openRoute);
                return openRoute;
            });

            QuerySystem.RegisterResolver("GetRouteManager", request => {
                return this;
            });
        }

        protected override void OnDestroy() {
            base.OnDestroy();

            QuerySystem.RemoveResolver("GetOpenRoute");
            QuerySystem.RemoveResolver("GetRouteManager");
        }

        private void Start() {
            // The coroutine loops while Application.isPlaying, so it keeps running in play mode.
            StartCoroutine(CheckPathUpdateIndefinitely());
        }

        private void OpenNewRoute(ISignalParameters parameters) {
            // Any route that is still open is discarded first, so at most one route is open at a
            // time.
            ReleaseOpenRoute();

            var type = parameters.GetParameter("RouteType") as RouteType;
            openRoute = NewRoute(type);
            var view = viewPool.Request("RouteView");
            openRouteView = view.GetComponent<RouteView>();
            Assertion.AssertNotNull(openRouteView);
            openRouteView.Init(openRoute, viewPool);

            PrepareOpenLineView();
        }

        /// <summary>
        /// Requests the preview line only the first time, then hides it until RedrawOpenLineRoute
        /// shows it again.
        /// </summary>
        private void PrepareOpenLineView() {
            if (openLineView == null) {
                var view = viewPool.Request("RouteLineView");
                openLineView = view.GetComponent<RouteLineView>();
                Assertion.AssertNotNull(openLineView);
            }

            openLineView.Hide();
        }

        /// <summary>
        /// Does nothing when no route is open. The preview line is kept for reuse, while the route
        /// and its view are recycled.
        /// </summary>
        private void ReleaseOpenRoute() {
            if (openRoute != null) {
                openRoute.Deactivate();

                // Let's remove any potential waypoint associated with this route.
                // This could happen if an open route is cancelled.
                for (var i = 0; i < openRoute.WaypointCount; i++) {
                    var waypoint = openRoute.GetWaypoint(i);
                    waypointMap.Remove(openRoute.Type, waypoint);
                }

                pool.Recycle(openRoute);
                openRoute = null;
                openRouteView.Recycle();
                openRouteView = null;
            }
        }

        private Route NewRoute(RouteType type) {
            var route = pool.Request();
            route.Init(idGenerator.Generate(), type);
            return route;
        }

        /// <summary>
        /// Waypoints are indexed by route type, so a tile holds at most one route of each type. The
        /// else branch expects the only repeat to be the open route coming back to its first
        /// waypoint: with waypoints A, B and C, adding A again finds the open route with first
        /// waypoint A and leaves the index unchanged.
        /// </summary>
        private void AddRoutePosition(ISignalParameters parameters) {
            Assertion.AssertNotNull(openRoute);

            var tilePosition = parameters.GetParameter("TilePosition") as IntVector2;
            openRoute.AddWaypoint(tilePosition);
            openRouteView.Show();

            // We also need to need update the map.
            var existingRoute = waypointMap.Find(openRoute.Type, tilePosition);

            if (existingRoute == null) {
                waypointMap.Add(openRoute, tilePosition);
            } else {
                Assertion.Assert(openRoute == existingRoute && existingRoute.FirstWaypoint.Equals(tilePosition));
            }

            GameSignals.OPEN_ROUTE_POSITION_ADDED.Dispatch();
        }

        private void CloseRoute(ISignalParameters parameters) {
            var tilePosition = parameters.GetParameter("TilePosition") as IntVector2;

            // A position that is already terminal for the route is not added again; any other tile
            // becomes the final waypoint through AddRoutePosition.
            if (!openRoute.IsTerminalPosition(tilePosition)) {
                AddRoutePosition(parameters);
            }

            Assertion.AssertNotNull(openRoute.Type);
            openRoute.Close();
            AddRoute(openRoute, openRouteView);
            // Clearing openRoute hands the route and its view over to the maps, so a later
            // ReleaseOpenRoute will not recycle them.
            openRoute = null;
        }

        /// <summary>
        /// An existing entry with the same id is replaced; ROUTE_ADDED then carries the route as
        /// its "Route" parameter.
        /// </summary>
        private void AddRoute(Route route, RouteView view) {
            Assertion.AssertNotNull(route);

            routeMap[route.Id] = route;
            viewMap[route] = view;

            var signal = GameSignals.ROUTE_ADDED;
            signal.ClearParameters();
            signal.AddParameter("Route", route);
            signal.Dispatch();
        }

        /// <summary>
        /// Recycles every closed route and view and empties every index and queue, while the open
        /// route and its view stay in place. The queues are cleared so that no pending blocker
        /// check runs against the cleared routes.
        /// </summary>
        private void ClearAll(ISignalParameters parameters) {
            foreach (var entry in viewMap) {
                entry.Value.Recycle();
            }

            viewMap.Clear();

            foreach (var entry in routeMap) {
                pool.Recycle(entry.Value);
            }

            routeMap.Clear();
            waypointMap.Clear();

            // Every closed route it handed out has just been recycled; the open route keeps its id,
            // so that id is reserved again, and loading then reserves saved ids again.
            idGenerator.Reset();
            if (openRoute != null) {
                idGenerator.SaveGenerated(openRoute.Id);
            }

            newObjectQueue.Clear();
            removedObjectQueue.Clear();
        }

        private void ShowRoutes(ISignalParameters parameters) {
            var type = parameters.GetParameter("RouteType") as RouteType;

            foreach (var entry in viewMap) {
                // Comparing types by reference is sound because RouteType has only its two static
                // instances. For example, with JANITOR selected, janitor routes are shown in
                // normal style and security routes are hidden.
                if (entry.Key.Type == type) {
                    entry.Value.Show();
                    entry.Value.ShowAsNormal();
                }
                else {
                    entry.Value.Hide();
                }
            }
        }

        private void HideRoutes(ISignalParameters parameters) {
            foreach (var entry in viewMap) {
                entry.Value.Hide();
            }

            // Hiding the routes also discards any unfinished route, so closing the routing panel
            // or all panels abandons it.
            ReleaseOpenRoute();
        }

        private void OnProcessLoad(ISignalParameters parameters) {
            loaded = false;
        }

        private void OnDeserializationDone(ISignalParameters parameters) {
            loaded = true;
            grid = TileUtils.ResolveTileGrid();
        }

        private void RedrawOpenLineRoute(ISignalParameters parameters) {
            // Needs at least one waypoint, because the preview path starts from the last one.
            Assertion.Assert(openRoute.WaypointCount > 0);

            var pos = parameters.GetParameter("TilePosition") as IntVector2;
            var start = grid.GetTile(openRoute.LastWaypoint);
            var end = grid.GetTile(pos);

            // PopulateLinePath fills aStarPath and linePositions. The line is shown only when
            // aStarPath reports the hovered tile as reachable; otherwise it is hidden.
            RouteView.PopulateLinePath(grid, start, end, aStarPath, linePositions);

            if (aStarPath.Reachable) {
                openLineView.SetPositions(linePositions.ToArray());
                openLineView.Show();
                openLineView.ShowAsNormal();
            }
            else {
                openLineView.Hide();
            }
        }

        private void HideOpenLineRoute(ISignalParameters parameters) {
            // Deactivates the whole line object rather than calling Hide.
            openLineView.gameObject.Deactivate();
        }

        private void CancelOpenRoute(ISignalParameters parameters) {
            ReleaseOpenRoute();

            if (openLineView != null) {
                openLineView.gameObject.Deactivate();
            }
        }

        /// <summary>
        /// Each route becomes one element holding its properties, followed by one Entry child per
        /// waypoint in waypoint order.
        /// </summary>
        public override void Serialize(XmlWriter writer) {
            base.Serialize(writer);

            var it = routeMap.GetEnumerator();

            while (it.MoveNext()) {
                var route = it.Current.Value;
                ROUTE_WRITER.Start(writer);
                ROUTE_WRITER.WriteProperties(writer, route);
                WritePositions(writer, route);
                ROUTE_WRITER.End(writer);
            }
        }

        private void WritePositions(XmlWriter writer, Route route) {
            for (var i = 0; i < route.WaypointCount; i++) {
                var pos = route.GetWaypoint(i);
                writer.WriteStartElement(ENTRY);
                // For example, waypoint (3, 7) is written as an Entry with x="3" and y="7".
                writer.WriteAttributeString(X, pos.x.ToString());
                writer.WriteAttributeString(Y, pos.y.ToString());
                writer.WriteEndElement();
            }
        }

        public override void Deserialize(SimpleXmlNode node) {
            // Only children tagged Route are loaded; any other child is ignored.
            for (var i = 0; i < node.Children.Count; i++) {
                var child = node.Children[i];
                if (child.TagName.Equals("Route")) {
                    LoadRoute(child);
                }
            }
        }

        public Route OpenRoute {
            get { return openRoute; }
        }

        /// <summary>
        /// Rebuilds one closed route. Its id is reserved, its waypoints are added and indexed in
        /// document order, and the route is closed. Its view is hidden, and the route is registered
        /// through AddRoute, which dispatches ROUTE_ADDED.
        /// </summary>
        private void LoadRoute(SimpleXmlNode node) {
            var route = new Route();
            ROUTE_LOADER.Load(node, route);
            idGenerator.SaveGenerated(route.Id);

            var view = viewPool.Request("RouteView");
            var routeView = view.GetComponent<RouteView>();
            routeView.Init(route, viewPool);

            for (var i = 0; i < node.Children.Count; i++) {
                var child = node.Children[i];
                if (ENTRY == child.TagName) {
                    var x = child.GetAttributeAsInt(X);
                    var y = child.GetAttributeAsInt(Y);
                    var position = new IntVector2(x, y);

                    route.AddWaypoint(position);
                    waypointMap.Add(route, position);
                }
            }

            route.Close();
            routeView.Hide();
            AddRoute(route, routeView);
        }

        public bool HasRoutePosition(RouteType routeType, IntVector2 position) {
            return GetRouteAt(routeType, position) != null;
        }

        /// <summary>
        /// Returns the route of the given type that owns a waypoint on that tile, or null if there
        /// is none.
        /// </summary>
        public Route GetRouteAt(RouteType routeType, IntVector2 position) {
            return waypointMap.Find(routeType, position);
        }

        public void HideWaypoint(Route route, int index) {
            var routeView = viewMap[route];
            routeView.HideWaypoint(index);
            routeView.HideLine(index - 1);
            routeView.HideLine(index);
        }

        public void ShowWaypoint(Route route, int index) {
            var routeView = viewMap[route];
            routeView.ShowWaypoint(index);
            routeView.ShowLine(index - 1);
            routeView.ShowLine(index);
        }


        /// <summary>
        /// The index is updated while the route still holds the old position; only then does the
        /// route move the waypoint.
        /// </summary>
        public void UpdateWaypoint(Route route, int waypointIndex, IntVector2 newPosition) {
            waypointMap.Update(route, waypointIndex, newPosition);
            route.UpdateWaypoint(waypointIndex, newPosition);
        }

        /// <summary>
        /// Restores normal style for the route and all of its waypoint markers, whereas
        /// ShowAsSelected changes only the route's style.
        /// </summary>
        public void ShowAsNormal(Route route) {
            viewMap[route].ShowAsNormal();
            viewMap[route].ShowAllWaypointsAsNormal();
        }

        public void ShowAsSelected(Route route) {
            viewMap[route].ShowAsSelected();
        }

        public void ShowWaypointAsNormal(Route route, int waypointIndex) {
            viewMap[route].ShowWaypointAsNormal(waypointIndex);
        }

        public void ShowWaypointAsHovered(Route route, int waypointIndex) {
            viewMap[route].ShowWaypointAsHovered(waypointIndex);
        }

        public void ShowAllWaypointsAsNormal(Route route) {
            viewMap[route].ShowAllWaypointsAsNormal();
        }

        public void ShowAllWaypointsAsHovered(Route route) {
            viewMap[route].ShowAllWaypointsAsHovered();
        }

        /// <summary>
        /// Deactivate is called before the route goes back to the pool, and the coroutines skip
        /// routes that are not Active. ROUTE_REMOVED is dispatched after recycling and carries the
        /// same route instance.
        /// </summary>
        public void DeleteRoute(Route route) {
            waypointMap.Remove(route);

            viewMap[route].Recycle();
            viewMap.Remove(route);

            routeMap.Remove(route.Id);
            route.Deactivate();
            pool.Recycle(route);

            var signal = GameSignals.ROUTE_REMOVED;
            signal.ClearParameters();
            signal.AddParameter("Route", route);
            signal.Dispatch();
        }

        private void OnObjectAdded(ISignalParameters parameters) {
            if (!loaded) {
                return;
            }

            var objectData = parameters.GetParameter("ObjectData") as ObjectData;

            if (IsPossibleBlocker(objectData)) {
                newObjectQueue.Enqueue(objectData);
            }
        }

        private void OnObjectRemoved(ISignalParameters parameters) {
            if (!loaded) {
                return;
            }

            var objectData = parameters.GetParameter("ObjectData") as ObjectData;

            if (IsPossibleBlocker(objectData)) {
                removedObjectQueue.Enqueue(objectData);
            }
        }

        /// <summary>
        /// Worker tasks and dismantle markers are never blockers. Otherwise, only objects on the
        /// Objects or Structures tile layer count as possible blockers.
        /// </summary>
        private static bool IsPossibleBlocker(ObjectData objectData) {
            if (objectData.TileData.WorkerTask || objectData.IsDismantleMarker()) {
                return false;
            }

            return objectData.TileData.TileLayer == "Objects" ||
                   objectData.TileData.TileLayer == "Structures";
        }

        /// <summary>
        /// Each pass handles at most one added object, then at most one removed object, then scans
        /// every active route for segments without a path. Each nested iterator runs to completion
        /// before the next step starts, and the yields inside them spread the work over frames.
        /// </summary>
        private IEnumerator CheckPathUpdateIndefinitely() {
            while (Application.isPlaying) {
                yield return CheckPathUpdateForNewObjects();
                yield return CheckPathUpdateForRemovedObjects();
                yield return CheckPathUpdateWhenUnreachable();
                yield return null;
            }
        }

        private IEnumerator CheckPathUpdateForNewObjects() {
            if (newObjectQueue.Count == 0) {
                yield break;
            }

            var objectData = newObjectQueue.Dequeue();
            var layout = objectData.RotatedLayout;

            for (var x = 0; x < layout.Width; x++) {
                for (var y = 0; y < layout.Height; y++) {
                    // Only layout cells carrying flag 8 are processed, and each one maps to a grid
                    // tile offset from MinPos. For example, MinPos (10, 4) and cell (1, 2) give
                    // tile (11, 6).
                    if (!layout.ContainsFlag(x, y, 8)) {
                        continue;
                    }

                    blockerPosition.x = objectData.MinPos.x + x;
                    blockerPosition.y = objectData.MinPos.y + y;
                    yield return UpdatePathDueToBlocker();
                }
            }
        }

        private void UpdateTraversalCopy() {
            traversalCopy.Clear();

            foreach (var entry in routeMap) {
                traversalCopy[entry.Key] = entry.Value;
            }
        }

        /// <summary>
        /// Only routes whose bounding box contains the tile are touched. Segment i joins waypoints
        /// i and i+1, so a route with four waypoints gets three UpdateBlockedPath calls, one per
        /// frame.
        /// </summary>
        private IEnumerator UpdatePathDueToBlocker() {
            UpdateTraversalCopy();

            foreach (var entry in traversalCopy) {
                var route = entry.Value;
                if (!route.Active) {
                    continue;
                }

                if (route.IsInsideBoundingBox(blockerPosition)) {
                    for (var i = 0; i < route.WaypointCount - 1; i++) {
                        route.UpdateBlockedPath(i, blockerPosition);
                        yield return null;
                    }
                }

                yield return null;
            }
        }

        private IEnumerator CheckPathUpdateForRemovedObjects() {
            if (removedObjectQueue.Count == 0) {
                yield break;
            }

            var objectData = removedObjectQueue.Dequeue();
            var layout = objectData.RotatedLayout;

            for (var x = 0; x < layout.Width; x++) {
                for (var y = 0; y < layout.Height; y++) {
                    if (!layout.ContainsFlag(x, y, 8)) {
                        continue;
                    }

                    blockerPosition.x = objectData.MinPos.x + x;
                    blockerPosition.y = objectData.MinPos.y + y;
                    yield return UpdatePathDueToRemovedBlocker();
                }
            }
        }

        /// <summary>
        /// When a blocker goes away, every segment of a route whose bounding box contains the freed
        /// tile is recomputed, and the bounding box is refreshed after all segments are done.
        /// </summary>
        private IEnumerator UpdatePathDueToRemovedBlocker() {
            UpdateTraversalCopy();

            foreach (var entry in traversalCopy) {
                var route = entry.Value;
                if (!route.Active) {
                    continue;
                }

                if (route.IsInsideBoundingBox(blockerPosition)) {
                    for (var i = 0; i < route.WaypointCount - 1; i++) {
                        route.UpdatePath(i);
                        yield return null;
                    }

                    route.UpdateBoundingBox();
                }

                yield return null;
            }
        }

        private IEnumerator CheckPathUpdateWhenUnreachable() {
            UpdateTraversalCopy();

            foreach (var entry in traversalCopy) {
                var route = entry.Value;
                if (!route.Active) {
                    continue;
                }

                yield return CheckPathUpdateWhenUnreachable(route);
                yield return null;
            }
        }

        /// <summary>
        /// A segment with no path tiles is treated as broken and is recomputed only when
        /// CanReachByConnection links its two waypoint tiles. The bounding box is refreshed once,
        /// and only if some segment changed. Segments that already have a path still take one frame
        /// each.
        /// </summary>
        private IEnumerator CheckPathUpdateWhenUnreachable(Route route) {
            var pathUpdated = false;

            for (var i = 0; i < route.WaypointCount - 1; i++) {
                var pathCount = route.GetPathCount(i);
                if (pathCount > 0) {
                    yield return null;
                    continue;
                }

                var start = grid.GetTile(route.GetWaypoint(i));
                var end = grid.GetTile(route.GetWaypoint(i + 1));

                if (TileUtils.CanReachByConnection(start, end)) {
                    route.UpdatePath(i);
                    pathUpdated = true;
                }

                yield return null;
            }

            if (pathUpdated) {
                route.UpdateBoundingBox();
            }
        }
    }
}
