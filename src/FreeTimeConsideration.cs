using Common;
using UnityEngine;
using UtilityBrain;

namespace Game
{
	[Group("Game.Schedule")]
	internal class FreeTimeConsideration : ComponentConsideration<Schedule>
	{
		/// <inheritdoc/>
		public override void ComputeUtilities(GameObject subject, Option option)
		{
			base.ComputeUtilities(subject, option);

			// Outside any entry and in non-class entries the rank is 0. During a class the option
			// is zeroed out.
			var entry = Component.ResolveCurrentSchedule();
			if (entry == null)
			{
				// Normal behaviour for here bois
				Rank = 0;
				return;
			}

			if (!entry.IsClass) // No school today
			{
				Rank = 0; // Normal behaviour
			}
			else // But it's a class day
			{
				Multiplier = 0;
			}
		}
	}
}
