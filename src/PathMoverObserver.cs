namespace Game
{
    /// <summary>
    /// Receives notice from something that walks a path of tiles.
    /// </summary>
    public interface PathMoverObserver
    {
        /// <summary>
        /// The argument is the tile that was reached.
        /// </summary>
        void OnPathReached(Tile tile);
    }
} // namespace Game
