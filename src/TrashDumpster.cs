namespace Game
{
	/// <summary>
	/// The garbage zone's dumpster: janitors add litter to it and take trash bags out of it.
	/// </summary>
	public class TrashDumpster : ObjectDataClassAdapter
	{
		private int content;

		[Persist]
		public int Content
		{
			get { return content; }
			set { content = value; }
		}

		public void AddContent(int amount)
		{
			content += amount;
		}

		public void RemoveContent(int amount)
		{
			// Content may never go below zero.
			Assertion.Assert(content >= amount);
			content -= amount;
		}
	}
}
