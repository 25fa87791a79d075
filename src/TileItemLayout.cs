/*
 * Stores a width-by-height grid of per-cell bit flags (image, blockers, orientation, character
 * slots), serialized as a flat row-major list. Callers read and write cells by local x,y. Static
 * helpers test a single flag value without needing a layout.
 */
using Common.Math;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	[System.Serializable]
	public class TileItemLayout
	{
		public delegate void TraversalDelegate(int x, int y, int value);

		/// <summary>
		/// Each constant is a distinct power of two, so one cell value can combine several; for
		/// example, 9 means IMAGE plus PHYSICAL_BLOCKER.
		/// </summary>
		public const int IMAGE            = 1;
		public const int CHARACTER_SLOT   = 2;
		public const int STUDENT_BLOCKER  = 4;
		public const int PHYSICAL_BLOCKER = 8;
		public const int BUILD_BLOCKER    = 16;

		public const int UP_ORIENTATION    = 32;
		public const int DOWN_ORIENTATION  = 64;
		public const int LEFT_ORIENTATION  = 128;
		public const int RIGHT_ORIENTATION = 256;

		public const int CHARACTER_SLOT_01 = 512;
		public const int CHARACTER_SLOT_02 = 1024;
		public const int CHARACTER_SLOT_03 = 2048;

		[SerializeField]
		private int width;

		[SerializeField]
		private int height;

		[SerializeField]
		private List<int> values = new List<int>();

		public TileItemLayout()
		{
		}

		public int Width
		{
			get { return width; }
			set { width = value; }
		}

		public int Height
		{
			get { return height; }
			set { height = value; }
		}

		public List<int> Values
		{
			get { return values; }
			set { values = value; }
		}

		/// <summary>
		/// The index is y * width + x; with width 3, cell (2,1) is element 5. There is no bounds
		/// check, and values must already hold width * height entries (see ResetValues).
		/// </summary>
		public int GetFlagValue(int x, int y)
		{
			return values[(y * width) + x];
		}

		public void SetValue(int x, int y, int value)
		{
			values[(y * width) + x] = value;
		}

		/// <summary>
		/// Rebuilds the list as width * height zeros; call it after changing Width or Height, since
		/// the index math assumes that size.
		/// </summary>
		public void ResetValues()
		{
			values.Clear();

			int count = width * height;
			for(int i = 0; i < count; i++)
			{
				values.Add(0);
			}
		}

		public bool ContainsFlag(int x, int y, int flag)
		{
			int flagValue = GetFlagValue(x, y);
			return (flagValue & flag) > 0;
		}

		public int GetValue(IntVector2 position)
		{
			return GetFlagValue(position.x, position.y);
		}

		/// <summary>
		/// Visits column by column (x outer, y inner), so (0,0) and (0,1) come before (1,0).
		/// </summary>
		public void TraverseValues(TraversalDelegate visitor)
		{
			for(int x = 0; x < width; ++x)
			{
				for(int y = 0; y < height; ++y)
				{
					visitor(x, y, this.GetFlagValue(x, y));
				}
			}
		}

		/// <summary>
		/// A cell counts as occupied if it has an image or a physical blocker.
		/// </summary>
		public static bool ContainsOccupyItem(int tileFlag)
		{
			return ((tileFlag & IMAGE) > 0) || ((tileFlag & PHYSICAL_BLOCKER) > 0);
		}

		public static bool HasPhysicalBlocker(int tileFlag)
		{
			return (tileFlag & PHYSICAL_BLOCKER) > 0;
		}

		/// <summary>
		/// Tests against each orientation's BitFlag in ObjectOrientation.ALL rather than against
		/// the constants above.
		/// </summary>
		public static bool HasOrientation(int flagValue)
		{
			for(int i = 0; i < ObjectOrientation.ALL.Length; i++)
			{
				var orientation = ObjectOrientation.ALL[i];
				if((flagValue & orientation.BitFlag) > 0)
				{
					return true;
				}
			}
			return false;
		}

		public static bool HasCharacterSlotType(int flagValue)
		{
			if((flagValue & CHARACTER_SLOT_01) > 0)
			{
				return true;
			}

			if((flagValue & CHARACTER_SLOT_02) > 0)
			{
				return true;
			}

			if((flagValue & CHARACTER_SLOT_03) > 0)
			{
				return true;
			}

			return false;
		}
	}
}
