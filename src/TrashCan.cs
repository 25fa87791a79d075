namespace Game
{
	/// <summary>
	/// Per-object data of a trash can.
	/// </summary>
	internal class TrashCan : ObjectDataClassAdapter
	{
	}
}
