using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Labels rooms: areas bounded by walls and doors (the Structures and Doors layers). An area
	/// that reaches the edge of the map is outside; every other area is indoor.
	/// </summary>
	public class RoomLabelingStrategy : ITileLabelingStrategy
	{
		// Labels restart at every fill, so an area is keyed by its label and the fill's timestamp.
		private readonly HashSet<long> outsideAreas = new HashSet<long>();

		public bool IsDivider(Tile tile)
		{
			return tile.Contains(TileLayers.STRUCTURES) || tile.Contains(TileLayers.DOOR);
		}

		public bool ShouldFlood(ObjectData objectData, int tileFlag)
		{
			return objectData.Layer == TileLayers.STRUCTURES || objectData.Layer == TileLayers.DOOR;
		}

		public void MarkLabel(Tile tile, int label, int timestamp)
		{
			tile.MarkRoomLabel(label, timestamp);
		}

		public int GetLabel(Tile tile)
		{
			return tile.RoomLabel;
		}

		public int GetTimestamp(Tile tile)
		{
			return tile.RoomLabelTimestamp;
		}

		/// <summary>
		/// The edge tile's area, as labeled by the running fill, is outside.
		/// </summary>
		public void ProcessEdge(Tile edgeTile)
		{
			outsideAreas.Add(ResolveKey(edgeTile.RoomLabel, edgeTile.RoomLabelTimestamp));
		}

		/// <summary>
		/// Whether the area with the label from the fill with the timestamp is indoor; only
		/// certain once that fill has finished.
		/// </summary>
		public bool IsIndoor(int label, int timestamp)
		{
			return !outsideAreas.Contains(ResolveKey(label, timestamp));
		}

		private static long ResolveKey(int label, int timestamp)
		{
			return ((long)timestamp << 32) | (uint)label;
		}
	}
}
