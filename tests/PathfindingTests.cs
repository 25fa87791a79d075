/*
 * Runs path searches over a 12 x 10 test grid whose walls are tile items flagged as physical
 * blockers. Each result is replayed by Cost, which checks every step is one legal 8-way move and
 * sums 10 per straight and 14 per diagonal step, and ResolvePath given a goal tile is compared
 * with ResolvePath given a TileGoal on the same random grid. Other tests cover the
 * connection-label check, PathMover walking a path through frames, JpeTestHelper's markers and an
 * AStarThreadQueue searching a separate 5 x 5 scene on a worker thread. A single AStarPath field
 * is reused across searches within a test.
 */
using Common.Time;
using System;
using System.Collections.Generic;
using Common.Query;
using Game;
using JalnoRix.AStar;
using JalnoRix.Test;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Searches through Game.TileGrid built over a 12 x 10 TGS grid of unit cells. Blockers are
    /// real tile items with the physical blocker flag.
    /// </summary>
    [Collection("EngineStandIn")]
    public class PathfindingTests : IDisposable
    {
        private const int COLUMNS = 12;
        private const int ROWS = 10;

        private readonly Game.TileGrid grid;
        private readonly AStarPath<Tile> path = new AStarPath<Tile>();

        public PathfindingTests()
        {
            grid = TestGrid.Create(COLUMNS, ROWS);
            EngineStandIn.Frame(0.02f); // Start makes the tiles and links them
        }

        public void Dispose()
        {
            // Only the terrain resolver is removed here; this class registers no "GetTileGrid"
            // resolver.
            QuerySystem.RemoveResolver("GetTerrainGridSystem");
            EngineStandIn.Reset();
        }

        private Tile Block(int x, int y)
        {
            Tile tile = grid.GetTile(x, y);
            TileItem wall = new TileItem(new TileItemStaticData { ItemId = "Wall", TileLayer = "Objects" },
                ObjectOrientation.DOWN, x, y, x, y);
            wall.SetFlags(8); // physical blocker
            tile.Add(wall);
            return tile;
        }

        /// <summary>
        /// Walks the path from start, checking each step is one legal move, and sums the link
        /// costs; -1 when unreachable.
        /// </summary>
        private static float Cost(Tile start, AStarPath<Tile> path, Reachability<Tile> reachability)
        {
            // Unreachable paths cost -1, so an unreachable pair still compares equal between two
            // searches.
            if (!path.Reachable)
            {
                return -1;
            }
            float cost = 0;
            Tile previous = start;
            // RestartPath rewinds the cursor, so the same path can be read by both Cost and Tiles.
            path.RestartPath();
            while (path.HasMorePath())
            {
                Tile tile = path.NextPath();
                int dx = Math.Abs(tile.Position.x - previous.Position.x);
                int dy = Math.Abs(tile.Position.y - previous.Position.y);
                // The first step is measured from start and dx + dy must be positive, so the path
                // must not list the start tile or repeat a tile.
                Assert.True(dx <= 1 && dy <= 1 && dx + dy > 0, "not a single step");
                // Both the tile and the move must pass, so a diagonal cutting past a blocked
                // corner fails here even if both end tiles are free.
                Assert.True(reachability.IsReachable(tile) && reachability.IsReachable(previous, tile), "illegal step");
                cost += dx + dy == 2 ? 14 : 10;
                previous = tile;
            }
            return cost;
        }

        /// <summary>
        /// Matches by reference, and passing it selects the ResolvePath overload that takes a goal
        /// identifier.
        /// </summary>
        private class TileGoal : GoalIdentifier<Tile>
        {
            private readonly Tile goal;

            public TileGoal(Tile goal)
            {
                this.goal = goal;
            }

            public bool IsGoal(Tile position)
            {
                return position == goal;
            }
        }

        private static List<Tile> Tiles(AStarPath<Tile> path)
        {
            List<Tile> tiles = new List<Tile>();
            path.RestartPath();
            while (path.HasMorePath())
            {
                tiles.Add(path.NextPath());
            }
            return tiles;
        }

        [Fact]
        public void FindsAPathAroundAWall()
        {
            // A wall across column 5 with one gap at the top.
            for (int y = 0; y < ROWS - 1; y++)
            {
                // With ROWS = 10 this blocks rows 0 to 8, leaving only (5, 9) open.
                Block(5, y);
            }
            Tile start = grid.GetTile(2, 1);
            Tile goal = grid.GetTile(8, 1);

            grid.ResolvePath(path, start, goal, StandardReachability.Instance);

            Assert.True(path.Reachable);
            List<Tile> tiles = Tiles(path);
            Assert.Same(goal, tiles[tiles.Count - 1]);
            // The only way past the wall is the gap at (5, 9).
            Assert.Contains(grid.GetTile(5, ROWS - 1), tiles);
            Assert.DoesNotContain(tiles, tile => tile.HasPhysicalBlocker);
            // Up 8 rows to the gap, straight through it, down 8 rows: 4 diagonal and 14 straight steps.
            Assert.Equal(4 * 14 + 14 * 10, Cost(start, path, StandardReachability.Instance));
        }

        [Fact]
        public void AnEnclosedTileIsUnreachable()
        {
            // Blockers on the four sides only: no diagonal step may cut their corners.
            Tile enclosed = grid.GetTile(6, 5);
            Block(5, 5);
            Block(7, 5);
            Block(6, 4);
            Block(6, 6);
            Tile start = grid.GetTile(1, 1);

            grid.ResolvePath(path, start, enclosed, StandardReachability.Instance);
            Assert.False(path.Reachable);
            // The same start and goal are also tried through a TileGoal, which must also report
            // the tile unreachable.
            grid.ResolvePath(path, start, new TileGoal(enclosed), StandardReachability.Instance);
            Assert.False(path.Reachable);

            // Ignoring blockers, the same search gets in.
            grid.ResolvePath(path, start, enclosed, IgnoreBlockerReachability.Instance);
            Assert.True(path.Reachable);
        }

        [Fact]
        public void JumpPointSearchCostsTheSameAsPlainAStar()
        {
            // Seed 7 makes the blocked tiles and pairs the same on every run.
            System.Random random = new System.Random(7);
            // 30 draws; a tile drawn twice is only blocked once, so there may be fewer than 30
            // walls.
            for (int i = 0; i < COLUMNS * ROWS / 4; i++)
            {
                Tile tile = grid.GetTile(random.Next(COLUMNS), random.Next(ROWS));
                if (!tile.HasPhysicalBlocker)
                {
                    Block(tile.Position.x, tile.Position.y);
                }
            }

            AStarPath<Tile> plain = new AStarPath<Tile>();
            int reachable = 0;
            // Start and goal may be blocked or equal; pairs are not filtered.
            for (int i = 0; i < 60; i++)
            {
                Tile start = grid.GetTile(random.Next(COLUMNS), random.Next(ROWS));
                Tile goal = grid.GetTile(random.Next(COLUMNS), random.Next(ROWS));
                grid.ResolvePath(path, start, goal, StandardReachability.Instance);
                grid.ResolvePath(plain, start, new TileGoal(goal), StandardReachability.Instance);

                float jumpPointCost = Cost(start, path, StandardReachability.Instance);
                // Costs are compared rather than tiles, since two searches can find different
                // paths of equal cost.
                Assert.Equal(Cost(start, plain, StandardReachability.Instance), jumpPointCost);
                if (jumpPointCost > 0)
                {
                    reachable++;
                }
            }
            // Requires more than 20 of the 60 pairs to cost above 0, so the comparison is not made
            // only between unreachable results.
            Assert.True(reachable > 20);
        }

        [Fact]
        public void DifferentConnectionLabelsSkipTheSearchWhenChecked()
        {
            Tile start = grid.GetTile(0, 0);
            Tile goal = grid.GetTile(3, 3);
            // Start and goal get different labels with the same second argument.
            start.MarkConnectionLabel(1, 1);
            goal.MarkConnectionLabel(2, 1);

            // Labels differ, so the search reports unreachable on an open grid without walls.
            grid.ResolvePath(path, start, goal, StandardReachability.Instance);
            Assert.False(path.Reachable);
            // Passing false turns the label check off, and the open grid then yields a path.
            grid.ResolvePath(path, start, goal, StandardReachability.Instance, false);
            Assert.True(path.Reachable);

            // Labels from different passes cannot be compared, so the search runs.
            goal.MarkConnectionLabel(2, 2);
            grid.ResolvePath(path, start, goal, StandardReachability.Instance);
            Assert.True(path.Reachable);
        }

        [Fact]
        public void PathMoverWalksToTheEndAndFailsWhenTheWayIsBlocked()
        {
            Tile start = grid.GetTile(1, 1);
            Tile goal = grid.GetTile(4, 3);
            grid.ResolvePath(path, start, goal, StandardReachability.Instance);
            Transform walker = new GameObject("Walker").transform;
            walker.position = start.Cell.BottomCenterWorldPosition;
            PathMover mover = new PathMover("Walker", StandardReachability.Instance);
            // The WORLD time reference is added to the pool before the mover starts.
            TimeReferencePool.GetInstance().Add(TimeReferenceManager.WORLD);

            mover.Start(walker, 2f, path, goal);
            // Up to 100 frames of 0.1 each, calling Update after every frame until the mover is
            // done.
            for (int i = 0; i < 100 && !mover.IsDone; i++)
            {
                EngineStandIn.Frame(0.1f);
                mover.Update();
            }
            Assert.True(mover.IsDone);
            Assert.False(mover.HasFailed);
            // The walker ends exactly on the goal cell's bottom centre.
            Assert.True(walker.position == goal.Cell.BottomCenterWorldPosition);

            walker.position = start.Cell.BottomCenterWorldPosition;
            mover.Start(walker, 2f, path, goal);
            // The goal is blocked after the walk has started, so the mover must notice it while
            // moving.
            Block(4, 3);
            for (int i = 0; i < 100 && !mover.HasFailed; i++)
            {
                EngineStandIn.Frame(0.1f);
                mover.Update();
            }
            Assert.True(mover.HasFailed);
            // A failed walk is not also reported as done.
            Assert.False(mover.IsDone);
        }

        [Fact]
        public void JpeTestHelperMarksTheProcessedNodesAndClearsThemWhenTheNextSearchStarts()
        {
            GameObject helper = new GameObject("JpeTestHelper");
            helper.SetActive(false);
            // The marker prefab is set while the helper is inactive.
            EngineStandIn.SetField(helper.AddComponent<JpeTestHelper>(), "indicatorPrefab", new GameObject("Marker"));
            helper.SetActive(true);

            Tile start = grid.GetTile(1, 1);
            grid.ResolvePath(path, start, grid.GetTile(8, 6), StandardReachability.Instance);
            GameObject firstMarker = GameObject.Find("Marker(Clone)");
            // The marker found sits at the start cell's centre.
            Assert.True(firstMarker.transform.position == start.Cell.CenterWorldPosition);

            start = grid.GetTile(10, 8);
            grid.ResolvePath(path, start, grid.GetTile(2, 2), StandardReachability.Instance);
            // A frame runs so the first search's markers are gone before checking; comparing with
            // null uses Unity's == for destroyed objects.
            EngineStandIn.Frame(0.02f);
            Assert.True(firstMarker == null);
            Assert.True(GameObject.Find("Marker(Clone)").transform.position == start.Cell.CenterWorldPosition);
        }

        [Fact]
        public void ThreadQueueSearchesOnItsWorkerThread()
        {
            // The A* test scene's tiles: a 4-way 5 x 5 grid with a wall at x = 2 open at the top.
            AStar<TestTile> star = new AStar<TestTile>();
            TestTile[,] tiles = new TestTile[5, 5];
            for (int x = 0; x < 5; x++)
            {
                for (int y = 0; y < 5; y++)
                {
                    tiles[x, y] = new GameObject("Tile").AddComponent<TestTile>();
                    tiles[x, y].Init(star.Add(tiles[x, y]), new TilePosition(x, y));
                    // Every tile is walkable except x = 2 with y below 4, leaving (2, 4) as the
                    // only gap.
                    tiles[x, y].SetReachable(x != 2 || y == 4);
                }
            }
            // Each pair of neighbours is linked both ways, four directions only.
            for (int x = 0; x < 5; x++)
            {
                for (int y = 0; y < 5; y++)
                {
                    if (x + 1 < 5)
                    {
                        tiles[x, y].Handle.AddPath(tiles[x + 1, y].Handle, new JalnoRix.Test.TileLink(tiles[x, y], tiles[x + 1, y]));
                        tiles[x + 1, y].Handle.AddPath(tiles[x, y].Handle, new JalnoRix.Test.TileLink(tiles[x + 1, y], tiles[x, y]));
                    }
                    if (y + 1 < 5)
                    {
                        tiles[x, y].Handle.AddPath(tiles[x, y + 1].Handle, new JalnoRix.Test.TileLink(tiles[x, y], tiles[x, y + 1]));
                        tiles[x, y + 1].Handle.AddPath(tiles[x, y].Handle, new JalnoRix.Test.TileLink(tiles[x, y + 1], tiles[x, y]));
                    }
                }
            }

            AStarThreadQueue<TestTile> queue = new AStarThreadQueue<TestTile>();
            // The worker thread runs before Enqueue, which hands back a resolution at once to be
            // polled.
            queue.RunThread();
            AStarResolution<TestTile> resolution = queue.Enqueue(tiles[0, 0].Handle, tiles[4, 0].Handle,
                JalnoRix.Test.TileHeuristicCostCalculator.GetInstance(), null);
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            // Polls for up to 5000 ms, and the thread is stopped before the asserts so it also
            // ends on a timeout.
            while (!resolution.IsDone && clock.ElapsedMilliseconds < 5000)
            {
                System.Threading.Thread.Sleep(1);
            }
            queue.StopThread();

            Assert.True(resolution.IsDone);
            Assert.True(resolution.Path.Reachable);
            // Steps exclude the start: 4 up to row 4, 4 across to x = 4 and 4 down make the 12
            // below.
            int steps = 0;
            while (resolution.Path.HasMorePath())
            {
                Assert.True(resolution.Path.NextPath().Reachable());
                steps++;
            }
            // Up to row 4, across and down again.
            Assert.Equal(12, steps);
            // Recycling the finished resolution leaves it as the queue's only pooled one.
            queue.Recycle(resolution);
            Assert.Equal(1, queue.PooledCount);
        }
    }
}
