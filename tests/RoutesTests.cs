using System;
using System.Text;
using System.Xml;
using Common.Math;
using Common.Query;
using Common.Signal;
using Common.Xml;
using Game;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Janitor routes drawn through RouteManager's signals, as AddRoutePositionProcess and
    /// CloseRouteProcess send them, on a 12 x 10 Game.TileGrid; RouteAssignmentManager hands the
    /// closed routes to route agents.
    /// </summary>
    [Collection("EngineStandIn")]
    public class RoutesTests : IDisposable
    {
        private const int COLUMNS = 12;
        /// <summary>
        /// ROWS - 1 is the top row, which the blocker test leaves as the only gap in its wall
        /// before closing it too.
        /// </summary>
        private const int ROWS = 10;

        /// <summary>
        /// The resolver lambdas capture this field, so every query during a test answers with this
        /// test's own grid.
        /// </summary>
        private readonly Game.TileGrid grid;
        private readonly RouteManager routeManager;
        private readonly RouteAssignmentManager assignmentManager;

        public RoutesTests()
        {
            grid = TestGrid.Create(COLUMNS, ROWS);
            // What TileGridHandler answers, and a sprite system with nothing packed.
            QuerySystem.RegisterResolver("GetTileGrid", request => grid);
            // The X and Y parameters are unboxed straight to int, so a request that carries
            // another numeric type throws InvalidCastException here.
            QuerySystem.RegisterResolver("GetTileAtCoordinates",
                request => grid.GetTile((int)request.GetParameter("X"), (int)request.GetParameter("Y")));
            QuerySystem.RegisterResolver("AreSpritesPacked", request => false);
            QuerySystem.RegisterResolver("GetPackedTextureEntry", request => null);
            // Each request gets a new 1 x 1 texture rather than a shared instance.
            QuerySystem.RegisterResolver("RequestStreamingTexture", request => new Texture2D(1, 1, TextureFormat.ARGB32, false));

            GameObject root = new GameObject("RoutesRoot");
            // Kept inactive while RouteManager is added, so its Awake waits until the object is
            // activated again, by which time viewPool has been injected.
            root.SetActive(false);
            routeManager = root.AddComponent<RouteManager>();
            EngineStandIn.SetField(routeManager, "viewPool", MakeViewPool());
            root.SetActive(true);

            // Created after RouteManager and before the first frame, so both exist when the frame
            // and DESERIALIZATION_DONE run.
            assignmentManager = new GameObject("RouteAssignmentManager").AddComponent<RouteAssignmentManager>();
            EngineStandIn.Frame(0.02f); // the grid's tiles, RouteManager's reroute loop
            GameSignals.DESERIALIZATION_DONE.Dispatch();
        }

        public void Dispose()
        {
            EngineStandIn.Reset();
            // QuerySystem is reached through static calls, so its resolvers outlive this test
            // instance; each name registered in the constructor is removed here.
            foreach (string query in new[] { "GetTerrainGridSystem", "GetTileGrid", "GetTileAtCoordinates",
                         "AreSpritesPacked", "GetPackedTextureEntry", "RequestStreamingTexture" })
            {
                QuerySystem.RemoveResolver(query);
            }
        }

        /// <summary>
        /// The three prefabs RouteManager and RouteView request, as inactive templates.
        /// </summary>
        private static PrefabManager MakeViewPool()
        {
            GameObject routeView = Template("RouteView");
            GameObject lines = new GameObject("Lines");
            lines.transform.parent = routeView.transform;
            // RouteView's viewTransform must point at the child Lines transform made just above.
            EngineStandIn.SetField(routeView.AddComponent<RouteView>(), "viewTransform", lines.transform);

            GameObject lineView = Template("RouteLineView");
            lineView.AddComponent<RouteLineView>();

            GameObject positionView = Template("RoutePositionView");
            SpriteRenderer spriteRenderer = positionView.AddComponent<SpriteRenderer>();
            // StreamedSprite is internal to the game.
            Component streamedSprite = (Component)typeof(GameObject).GetMethod("AddComponent")
                .MakeGenericMethod(typeof(RouteView).Assembly.GetType("Game.StreamedSprite"))
                .Invoke(positionView, null);
            // StreamedSprite is only available as a Component, so its spriteId and the
            // RoutePositionView references to it are set by field name.
            EngineStandIn.SetField(streamedSprite, "spriteId", "RouteWaypoint");
            GameObject number = new GameObject("Number");
            number.transform.parent = positionView.transform;
            RoutePositionView position = positionView.AddComponent<RoutePositionView>();
            EngineStandIn.SetField(position, "streamedSprite", streamedSprite);
            EngineStandIn.SetField(position, "spriteRenderer", spriteRenderer);
            EngineStandIn.SetField(position, "numberLabel", number.AddComponent<TMPro.TextMeshProUGUI>());

            GameObject poolObject = new GameObject("ViewPool");
            PrefabManager pool = poolObject.AddComponent<PrefabManager>();
            // The pool holds exactly these three inactive templates, each carrying a SwarmItem.
            EngineStandIn.SetField(pool, "prefabs", new[] { routeView, lineView, positionView });
            return pool;
        }

        private static GameObject Template(string name)
        {
            GameObject template = new GameObject(name);
            // Kept inactive so components on the template itself do not wake.
            template.SetActive(false);
            template.AddComponent<SwarmItem>();
            return template;
        }

        private static void Send(Signal signal, string key, object value)
        {
            // The same signal object is reused on every call, so old parameters are cleared and
            // each dispatch carries exactly one key.
            signal.ClearParameters();
            signal.AddParameter(key, value);
            signal.Dispatch();
        }

        /// <summary>
        /// Opens a janitor route, places the waypoints and closes it on the given tile.
        /// </summary>
        private Route DrawRoute(IntVector2 close, params IntVector2[] waypoints)
        {
            Send(GameSignals.OPEN_NEW_ROUTE, "RouteType", RouteType.JANITOR);
            // Read right after opening, because CLOSE_ROUTE leaves OpenRoute null, as the first
            // test asserts.
            Route route = routeManager.OpenRoute;
            foreach (IntVector2 waypoint in waypoints)
            {
                Send(GameSignals.ADD_ROUTE_POSITION, "TilePosition", waypoint);
            }
            // The closing tile need not be a waypoint: closing on the first waypoint makes a loop,
            // and closing on any other tile that is not a waypoint appends it.
            Send(GameSignals.CLOSE_ROUTE, "TilePosition", close);
            return route;
        }

        private RouteAgent NewJanitor(string name)
        {
            RouteAgent agent = new GameObject(name).AddComponent<RouteAgent>();
            agent.Init(assignmentManager);
            return agent;
        }

        private void Block(int x, int y)
        {
            // Both corners are (x, y), so each call walls off exactly one tile.
            TileItem wall = new TileItem(new TileItemStaticData { ItemId = "Wall", TileLayer = "Objects" },
                ObjectOrientation.DOWN, x, y, x, y);
            wall.SetFlags(8); // physical blocker
            grid.GetTile(x, y).Add(wall);
        }

        /// <summary>
        /// True when the path starts at from, ends at to, and consecutive tiles differ by at most
        /// one in x and in y, so diagonal steps count. For example (1,1),(2,2),(3,2) passes, while
        /// (1,1),(3,1) fails. An empty path throws at tiles[0].
        /// </summary>
        private static bool IsSingleStepWalk(RoutePath path, IntVector2 from, IntVector2 to)
        {
            Tile[] tiles = path.GetTiles();
            if (!tiles[0].Position.Equals(from) || !tiles[tiles.Length - 1].Position.Equals(to))
            {
                return false;
            }
            for (int i = 1; i < tiles.Length; i++)
            {
                if (Math.Abs(tiles[i].Position.x - tiles[i - 1].Position.x) > 1 ||
                    Math.Abs(tiles[i].Position.y - tiles[i - 1].Position.y) > 1)
                {
                    return false;
                }
            }
            return true;
        }

        [Fact]
        public void AJanitorRouteOfThreePositionsIsClosedAndAssignedToAJanitor()
        {
            RouteAgent janitor = NewJanitor("Janitor");
            Assert.Null(janitor.Route);

            IntVector2 a = new IntVector2(1, 1), b = new IntVector2(6, 1), c = new IntVector2(6, 7);
            // Closing on c, which is already the last waypoint, keeps the count at three instead
            // of adding a fourth.
            Route route = DrawRoute(new IntVector2(6, 7), a, b, c);

            Assert.Null(routeManager.OpenRoute);
            Assert.Same(route, janitor.Route);
            Assert.Equal(3, route.WaypointCount);
            Assert.False(route.IsLoop); // closed on its last waypoint: walked back and forth
            Assert.Same(route, routeManager.GetRouteAt(RouteType.JANITOR, b));
            Assert.True(IsSingleStepWalk(route.GetRoutePath(0), a, b));
            Assert.True(IsSingleStepWalk(route.GetRoutePath(1), b, c));
            // x runs 1 through 6 with both ends counted, giving 6 tiles.
            Assert.Equal(6, route.GetPathCount(0)); // (1,1) to (6,1) along the row
        }

        [Fact]
        public void ClosingOnTheFirstWaypointMakesALoopAndClosingElsewhereAddsTheTile()
        {
            IntVector2 a = new IntVector2(1, 1);
            // The waypoints are a, (4,1) and (4,4), and the route closes on a. Closing on the
            // first waypoint adds it again as a fourth, so leg 2 runs from (4,4) back to a.
            Route loop = DrawRoute(a, a, new IntVector2(4, 1), new IntVector2(4, 4));
            Assert.Equal(4, loop.WaypointCount);
            Assert.True(loop.IsLoop);
            Assert.True(IsSingleStepWalk(loop.GetRoutePath(2), new IntVector2(4, 4), a));

            // (9,8) is not a waypoint, so closing there makes it the third waypoint and
            // LastWaypoint.
            Route open = DrawRoute(new IntVector2(9, 8), new IntVector2(8, 1), new IntVector2(8, 5));
            Assert.Equal(3, open.WaypointCount);
            Assert.Equal(new IntVector2(9, 8), open.LastWaypoint);
            Assert.False(open.IsLoop);
        }

        [Fact]
        public void JanitorsAreSharedEvenlyAndFollowTheRoutesThatAreLeft()
        {
            RouteAgent first = NewJanitor("First");
            RouteAgent second = NewJanitor("Second");
            RouteAgent third = NewJanitor("Third");
            Route one = DrawRoute(new IntVector2(5, 1), new IntVector2(1, 1), new IntVector2(5, 1));
            Assert.Same(one, third.Route);

            Route two = DrawRoute(new IntVector2(5, 6), new IntVector2(1, 6), new IntVector2(5, 6));
            // Counts how many of the three janitors now hold route two; even sharing across two
            // routes should move exactly one of them.
            int onTwo = (first.Route == two ? 1 : 0) + (second.Route == two ? 1 : 0) + (third.Route == two ? 1 : 0);
            Assert.Equal(1, onTwo);

            // A fired janitor leaves its route; the other route is then as busy as this one.
            RouteAgent leaving = first.Route == one ? first : second;
            Send(GameSignals.MANAGED_CHARACTER_REMOVED, "ManagedCharacter", leaving.gameObject);
            Assert.Null(leaving.Route);

            // With route one gone, the two janitors still employed should both move to route two,
            // and the fired one stays unassigned.
            routeManager.DeleteRoute(one);
            foreach (RouteAgent agent in new[] { first, second, third })
            {
                Assert.Same(agent == leaving ? null : two, agent.Route);
            }

            // A route of another type is not for janitors.
            Send(GameSignals.OPEN_NEW_ROUTE, "RouteType", RouteType.SECURITY_GUARD);
            Send(GameSignals.ADD_ROUTE_POSITION, "TilePosition", new IntVector2(2, 3));
            Send(GameSignals.CLOSE_ROUTE, "TilePosition", new IntVector2(7, 3));
            routeManager.DeleteRoute(two);
            Assert.Null(third.Route);
        }

        [Fact]
        public void ALegThroughANewBlockerIsRoutedAroundIt()
        {
            Route route = DrawRoute(new IntVector2(8, 4), new IntVector2(2, 4), new IntVector2(8, 4));
            Assert.True(route.GetRoutePath(0).Contains(new IntVector2(5, 4)));
            // The straight leg along row 4 does not reach (5,7), so that tile starts outside the
            // box.
            Assert.False(route.IsInsideBoundingBox(new IntVector2(5, 7)));

            // A wall across column 5, open only at the top row.
            for (int y = 0; y < ROWS - 1; y++)
            {
                Block(5, y);
            }
            route.UpdateBlockedPath(0, new IntVector2(5, 4));

            RoutePath path = route.GetRoutePath(0);
            Assert.True(path.Reachable);
            Assert.True(path.Contains(new IntVector2(5, ROWS - 1)));
            Assert.True(IsSingleStepWalk(path, new IntVector2(2, 4), new IntVector2(8, 4)));
            // The box is recomputed only by this explicit call, so it must come after the detour
            // for (5,7) to count as inside.
            route.UpdateBoundingBox();
            Assert.True(route.IsInsideBoundingBox(new IntVector2(5, 7)));

            // With the gap closed too the leg cannot be walked and is left empty.
            Block(5, ROWS - 1);
            // UpdatePath is asked to rebuild leg 0 with no way through, so the leg is expected to
            // become unreachable with zero tiles.
            route.UpdatePath(0);
            Assert.False(route.GetRoutePath(0).Reachable);
            Assert.Equal(0, route.GetPathCount(0));
        }

        [Fact]
        public void ASavedRouteIsLoadedBackAndAssignedAgain()
        {
            RouteAgent janitor = NewJanitor("Janitor");
            DrawRoute(new IntVector2(6, 7), new IntVector2(1, 1), new IntVector2(6, 1), new IntVector2(6, 7));
            StringBuilder text = new StringBuilder();
            // The RouteManager wrapper element is what Deserialize is later given back through
            // FindFirstNodeInChildren.
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                writer.WriteStartElement("RouteManager");
                routeManager.Serialize(writer);
                writer.WriteEndElement();
            }

            // CLEAR_ALL is expected to drop both the route and the janitor's assignment, so the
            // later assertions can only pass through the load.
            GameSignals.CLEAR_ALL.Dispatch();
            Assert.Null(janitor.Route);
            Assert.False(routeManager.HasRoutePosition(RouteType.JANITOR, new IntVector2(6, 1)));

            routeManager.Deserialize(new SimpleXmlReader().Read(text.ToString()).FindFirstNodeInChildren("RouteManager"));
            Route loaded = routeManager.GetRouteAt(RouteType.JANITOR, new IntVector2(6, 1));
            Assert.Same(RouteType.JANITOR, loaded.Type);
            Assert.Equal(3, loaded.WaypointCount);
            Assert.Equal(new IntVector2(6, 7), loaded.LastWaypoint);
            // The leg from (1,1) to (6,1) is expected to come back as 6 tiles, the same as when it
            // was first drawn.
            Assert.Equal(6, loaded.GetPathCount(0));
            Assert.Same(loaded, janitor.Route);
        }
    }
}
