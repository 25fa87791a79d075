namespace Game
{
	/// <summary>
	/// Maps dumpster objects to TrashDumpster instances and saves them.
	/// </summary>
	internal class TrashDumpsterManager : ObjectDataToClassMapper<TrashDumpster>
	{
	}
}
