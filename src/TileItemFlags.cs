namespace Game
{
	/// <summary>
	/// Named bits of a tile item layout cell.
	/// </summary>
	public static class TileItemFlags
	{
		/// <summary>
		/// The cell physically blocks movement; the same bit as TileItemLayout.PHYSICAL_BLOCKER.
		/// </summary>
		public const int BLOCK = TileItemLayout.PHYSICAL_BLOCKER;
	}
}
