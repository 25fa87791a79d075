/*
 * A fixed set of four orientations, each with an index from 0 to 3, a text id, a sprite parameter
 * name and a layout bit flag. The constructor is private, so ALL holds every instance and
 * orientations can be compared by reference. Convert maps an index or a text id back to an
 * orientation, asserting and falling back to DOWN when nothing matches. ResolveRotatedLayout fills
 * a target layout with a tile item's layout turned to the orientation.
 */
namespace Game
{
	public class ObjectOrientation
	{
		public static readonly ObjectOrientation DOWN = new ObjectOrientation(0, "Down", "DownSprite", TileItemLayout.DOWN_ORIENTATION);
		public static readonly ObjectOrientation LEFT = new ObjectOrientation(1, "Left", "LeftSprite", TileItemLayout.LEFT_ORIENTATION);
		public static readonly ObjectOrientation UP = new ObjectOrientation(2, "Up", "UpSprite", TileItemLayout.UP_ORIENTATION);
		public static readonly ObjectOrientation RIGHT = new ObjectOrientation(3, "Right", "RightSprite", TileItemLayout.RIGHT_ORIENTATION);
		public static readonly ObjectOrientation[] ALL = {DOWN, LEFT, UP, RIGHT};
		
		private readonly int index;
		private readonly string textId;
		private readonly string spriteParameterName;
		private readonly int bitFlag;

		private ObjectOrientation(int index, string textId, string spriteParameterName, int bitFlag)
		{
			this.index = index;
			this.textId = textId;
			this.spriteParameterName = spriteParameterName;
			this.bitFlag = bitFlag;
		}

		public static ObjectOrientation Convert(int index)
		{
			for (int i = 0; i != ALL.Length; ++i)
			{
				if (ALL[i].Index == index)
				{
					return ALL[i];
				}
			}
			Assertion.Assert(false, "Can't resolve ObjectOrientation: " + index);
			return DOWN;
		}

		public static ObjectOrientation Convert(string textId)
		{
			for (int i=0 ; i!= ALL.Length; ++i)
			{
				if (ALL[i].TextId == textId)
				{
					return ALL[i];
				}
			}
			Assertion.Assert(false, "Can't resolve ObjectOrientation: " + textId);
			return DOWN;
		}

		//=============================================================================
		//                                 PROPERTIES
		//=============================================================================

		public int Index
		{
			get { return index;}
		}

		public string SpriteParameterName
		{
			get { return spriteParameterName;}	
		}

		public string TextId
		{
			get { return textId; }
		}
		
		public int BitFlag
		{
			get { return bitFlag;}
		}

		public static void ResolveRotatedLayout(ObjectOrientation orientation, TileItemStaticData tileData, TileItemLayout rotatedLayout)
		{
			// The rotated size is set before ResetValues and before any SetValue. LEFT and RIGHT
			// swap width and height, so the writes below index the turned grid.
			if (orientation == DOWN || orientation == UP)
			{
				rotatedLayout.Width = tileData.Layout.Width;
				rotatedLayout.Height = tileData.Layout.Height;
			}
			if (orientation == LEFT || orientation == RIGHT)
			{
				rotatedLayout.Width = tileData.Layout.Height;
				rotatedLayout.Height = tileData.Layout.Width;
			}

			rotatedLayout.ResetValues();
			int width = tileData.Layout.Width;
			int height = tileData.Layout.Height;
			// The loops run over the source size, and each source cell maps to exactly one target
			// cell.
			for (int x=0; x != width; ++x)
			{
				for (int y=0; y != height; ++y)
				{
					int flagValue = tileData.Layout.GetFlagValue(x, y);
					if (orientation == DOWN)
					{
						rotatedLayout.SetValue(x, y, flagValue);
					}
					if (orientation == LEFT)
					{
						
						// LEFT, for a source 3 wide and 2 high with a target 2 wide and 3 high:
						// source (0,0) goes to (0,2), and (2,1) goes to (1,0).
						int left_x = y;
						int left_y = rotatedLayout.Height-1-x;
						rotatedLayout.SetValue(left_x, left_y, flagValue);
					}
					if (orientation == UP)
					{
						// UP turns the layout by half a turn without changing its size. In a 3x2
						// layout, (0,0) goes to (2,1).
						int up_x = (rotatedLayout.Width - 1) - x;
						int up_y = (rotatedLayout.Height - 1 )- y;
						rotatedLayout.SetValue(up_x, up_y, flagValue);
					}
					if (orientation == RIGHT)
					{
						// RIGHT, for the same 3x2 source: (0,0) goes to (1,0), and (2,1) goes to
						// (0,2).
						int right_x = (rotatedLayout.Width - 1)- y;
						int right_y = x;
						rotatedLayout.SetValue(right_x, right_y, flagValue);
					}
				}
			}
		}
	}
}
