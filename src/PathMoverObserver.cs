namespace Game
{
    /// <summary>
    /// Receives notice from something that walks a path of tiles.
    /// </summary>
    public interface PathMoverObserver
    {
        /// <summary>
        /// The argument is the tile that was reached, even though the parameter is named "path".
        /// </summary>
        void OnPathReached(Tile path);
    }
} // namespace Game
