/*
 * Pairs a tile item with the minimum tile position and orientation it was created with. Tile data
 * and position are readable, and no setters are provided.
 */
using Common.Math;

namespace Game
{
	internal class ObjectInstance
	{
		public ObjectInstance(TileItemStaticData tileData, int minX, int minY, ObjectOrientation orientation)
		{
			this.tileData = tileData;
			minTilePos.x = minX;
			minTilePos.y = minY;
			this.orientation = orientation;
		}
		
		public TileItemStaticData TileData
		{
			get { return tileData;}
		}

		public IntVector2 MinTilePos
		{
			// Returns the stored vector itself, since IntVector2 is a reference type here, so
			// changes made through it alter this instance.
			get { return minTilePos;}
		}

		//=============================================================================
		//                                 PRIVATE DATA
		//=============================================================================

		private TileItemStaticData tileData;
		private ObjectOrientation orientation;
		private IntVector2 minTilePos = new IntVector2();
	}
}
