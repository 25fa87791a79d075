namespace Game {
    /// <summary>
    /// A strategy to label tiles for searching a room. Needed mainly for testing purpose.
    /// </summary>
    public interface ITileLabelingStrategy {

        /// <summary>
        /// Returns whether the specified tile is room divider.
        /// </summary>
        /// <param name="tile">a tile to check</param>
        /// <returns>true if the specified tile is a room divider, false otherwise</returns>
        bool IsDivider(Tile tile);


        /// <summary>
        /// Returns whether the flooding is allowed by the specified object data and tile flag.
        /// </summary>
        /// <param name="objectData">object data</param>
        /// <param name="tileFlag">tile flag</param>
        /// <returns>true if the flooding allowed, false otherwise</returns>
        bool ShouldFlood(ObjectData objectData, int tileFlag);


        /// <summary>
        /// Marks the specified label and timestamp to the tile.
        /// </summary>
        /// <param name="tile">a tile</param>
        /// <param name="label">a label</param>
        /// <param name="timestamp">a timestamp</param>
        void MarkLabel(Tile tile, int label, int timestamp);


        /// <summary>
        /// Gets a label from the specified tile.
        /// </summary>
        /// <param name="tile">a tile</param>
        /// <returns>label from the tile</returns>
        int GetLabel(Tile tile);


        /// <summary>
        /// Gets a timestamp from the specified tile.
        /// </summary>
        /// <param name="tile">a tile</param>
        /// <returns>timestamp from the tile</returns>
        int GetTimestamp(Tile tile);


        /// <summary>
        /// Empties the specified edge tile to the outside. Calling this method makes the tile belongs
        /// to the outside.
        /// </summary>
        /// <param name="edgeTile">an edge tile</param>
        void ProcessEdge(Tile edgeTile);
    }
}
