namespace Game
{
	/// <summary>
	/// One subject of the curriculum, as read from Curriculum.xml.
	/// </summary>
	public class SubjectData
	{
		public string Id { get; set; }

		public int Level { get; set; }

		/// <summary>
		/// Free time (recess): no learning takes place.
		/// </summary>
		public bool FreeTime { get; set; }

		public bool MealTime { get; set; }

		public bool Outdoor { get; set; }
	}
}
