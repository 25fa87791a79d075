using JalnoRix.AStar;

namespace Game
{
    /// <summary>
    /// Base of the game's move actions: JpePathMoverAction's search-then-walk state machine, with
    /// the reachability bound after construction, usually on the first Start from the character.
    /// </summary>
    public abstract class PathMoverAction : JpePathMoverAction
    {
        private bool initialized;

        protected PathMoverAction() : base(null)
        {
        }

        /// <summary>
        /// True once Init has run.
        /// </summary>
        protected bool Initialized
        {
            get { return initialized; }
        }

        protected void Init(Reachability<Tile> reachability)
        {
            PathMover.Reachability = reachability;
            initialized = true;
        }

        /// <summary>
        /// Logs the walk tile by tile.
        /// </summary>
        protected bool DebugEnabled
        {
            set { PathMover.DebugEnabled = value; }
        }
    }
}
