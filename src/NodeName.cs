namespace Game
{
	/// <summary>
	/// Tag and attribute names of Curriculum.xml.
	/// </summary>
	public static class NodeName
	{
		public const string CURRICULUM = "Curriculum";
		public const string ENTRY = "Entry";
		public const string ID = "id";
		public const string LEVEL = "level";
		public const string FREE_TIME = "freeTime";
		public const string MEAL_TIME = "mealTime";
		public const string OUTDOOR = "outdoor";
	}
}
