/*
 * Scores an option from the Schedule's current entry. A class entry sets Rank from rankIfTrue; no
 * entry, or an entry that is not a class, zeroes Multiplier.
 */
using Common;
using UnityEngine;
using UtilityBrain;

namespace Game
{
	[Group("Game.Schedule")]
	internal class ClassTimeConsideration : ComponentConsideration<Schedule>
	{
		public NamedInt rankIfTrue { get; set; }

		/// <inheritdoc/>
		public override void ComputeUtilities(GameObject subject, Option option)
		{
			base.ComputeUtilities(subject, option);

			var entry = Component.ResolveCurrentSchedule();
			if (entry == null)
			{
				Multiplier = 0;
				return;
			}

			if (entry.IsClass) // Ok if it's a class
			{
				Rank = rankIfTrue.Value;
			}
			else // Otherwise, zero
			{
				Multiplier = 0;
			}
		}
	}
}
