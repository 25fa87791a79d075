namespace Game
{
	/// <summary>
	/// Maps trash can objects to TrashCan instances and saves them.
	/// </summary>
	internal class TrashCanManager : ObjectDataToClassMapper<TrashCan>
	{
	}
}
