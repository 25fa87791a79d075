using UnityEngine;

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

		/// <summary>
		/// A bag taken out holds at most what is left, so content never goes below zero.
		/// </summary>
		public void RemoveContent(int amount)
		{
			content = Mathf.Max(0, content - amount);
		}
	}
}
