namespace Game {

    /// <summary>
    /// A RoutePathProcessor observes a route's path mover.
    /// </summary>
    public abstract class RoutePathProcessor : AcademiaComponent, PathMoverObserver {

        public abstract void OnPathReached(Tile tile);

        /// <summary>
        /// When true, traversal of the route should pause.
        /// </summary>
        public abstract bool SuspendRouteTraversal { get; }

    }
}
