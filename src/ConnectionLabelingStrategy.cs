/*
 * Adapts a Tile's connection-label fields to a labeling interface. Labels and timestamps are read
 * from the tile and written back to it, and any tile with a physical blocker counts as a divider.
 */
using UnityEngine;

namespace Game
{
    public class ConnectionLabelingStrategy : ITileLabelingStrategy
    {
        public int GetLabel(Tile tile)
        {
            return tile.ConnectionLabel;
        }

        public int GetTimestamp(Tile tile)
        {
            return tile.ConnectionLabelTimestamp;
        }

        public bool IsDivider(Tile tile)
        {
            return tile.HasPhysicalBlocker;
        }

        public void MarkLabel(Tile tile, int label, int timestamp)
        {
            tile.MarkConnectionLabel(label, timestamp);
        }

        public void ProcessEdge(Tile edgeTile)
        {
        }

        /// <summary>
        /// Floods only when the flag has the PHYSICAL_BLOCKER bit (8); objectData is not consulted.
        /// </summary>
        public bool ShouldFlood(ObjectData objectData, int tileFlag)
        {
            return (tileFlag & TileItemLayout.PHYSICAL_BLOCKER) > 0;
        }
    }
}
