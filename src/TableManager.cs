namespace Game
{
	/// <summary>
	/// Maps canteen table objects to Table instances and saves them.
	/// </summary>
	internal class TableManager : ObjectDataToClassMapper<Table>
	{
	}
}
