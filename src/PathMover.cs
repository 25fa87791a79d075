using Common.Signal;
using Common.Time;
using JalnoRix.AStar;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Walks a transform along a found path, from one tile's bottom centre (where characters
    /// stand) to the next, at a speed in world units per second. Before each step it asks the
    /// reachability again: a step that is no longer allowed, or an end tile that can no longer be
    /// entered, fails the walk where it stands.
    /// </summary>
    public class PathMover
    {
        private readonly string name;
        private Reachability<Tile> reachability;
        private bool debugEnabled;
        private PathMoverObserver observer;

        private Transform self;
        private float speed;
        private AStarPath<Tile> path;
        private Tile end;
        private Tile current;
        private Tile next;
        private Vector3 target;
        private bool done;
        private bool failed;

        /// <summary>
        /// name tags the debug log lines.
        /// </summary>
        public PathMover(string name, Reachability<Tile> reachability)
        {
            this.name = name;
            this.reachability = reachability;
        }

        /// <summary>
        /// Null lets every step through.
        /// </summary>
        public Reachability<Tile> Reachability
        {
            get { return reachability; }
            set { reachability = value; }
        }

        /// <summary>
        /// Told of every tile reached; null tells no one.
        /// </summary>
        public PathMoverObserver Observer
        {
            set { observer = value; }
        }

        /// <summary>
        /// Logs every tile reached and a failed step.
        /// </summary>
        public bool DebugEnabled
        {
            set { debugEnabled = value; }
        }

        /// <summary>
        /// The path is walked from its first tile after the start. end is the destination when
        /// there is one, null when the path was searched with a goal identifier.
        /// </summary>
        public void Start(Transform self, float speed, AStarPath<Tile> path, Tile end)
        {
            this.self = self;
            this.speed = speed;
            this.path = path;
            this.end = end;
            current = null;
            done = false;
            failed = false;
            path.RestartPath();
            TakeNextTile();
        }

        /// <summary>
        /// Moves by speed times the frame's time; the part left at a tile carries on to the next.
        /// </summary>
        public void Update()
        {
            // World time, so walking follows the game's pause and speed.
            float step = speed * TimeReferencePool.GetInstance().Get(TimeReferenceManager.WORLD).DeltaTime;
            while (!done && !failed)
            {
                Vector3 position = self.position;
                Vector3 delta = target - position;
                float distance = delta.magnitude;
                if (distance > step)
                {
                    self.position = position + delta * (step / distance);
                    return;
                }
                self.position = target;
                step -= distance;
                current = next;
                if (debugEnabled)
                {
                    Debug.Log(name + ": reached " + current.Position);
                }
                if (observer != null)
                {
                    observer.OnPathReached(current);
                }
                AddDirt(current);
                TakeNextTile();
            }
        }

        public bool IsDone
        {
            get { return done; }
        }

        public bool HasFailed
        {
            get { return failed; }
        }

        /// <summary>
        /// A walked tile gathers dirt (DirtManager keeps it to floor tiles).
        /// </summary>
        private static void AddDirt(Tile tile)
        {
            Signal signal = GameSignals.ADD_DIRT;
            signal.ClearParameters();
            signal.AddParameter("MinTilePosition", tile.Position);
            signal.Dispatch();
        }

        private void TakeNextTile()
        {
            if (!path.HasMorePath())
            {
                done = true;
                return;
            }
            next = path.NextPath();
            if (!CanStep())
            {
                failed = true;
                if (debugEnabled)
                {
                    Debug.Log(name + ": cannot step to " + next.Position);
                }
                return;
            }
            target = next.Cell.BottomCenterWorldPosition;
            target.z = self.position.z;
        }

        private bool CanStep()
        {
            if (reachability == null)
            {
                return true;
            }
            if (end != null && !reachability.IsReachable(end))
            {
                return false;
            }
            // Before the first tile is reached the walk starts from wherever the transform is.
            Tile from = current != null ? current : next.Grid.ResolveTileAtWorld(self.position);
            return reachability.IsReachable(next) && (from == null || reachability.IsReachable(from, next));
        }
    }
}
