/*
 * Ranks an option at 1 during a meal-time entry when the Food need is below 50. Otherwise it sets
 * Rank to -10 and zeroes Multiplier.
 */
using Common;
using GoapBrain;
using UnityEngine;
using UtilityBrain;

namespace Game
{
	[Group("Game.Schedule")]
	internal class MealTimeScheduleConsideration : ComponentConsideration<Schedule>
	{
		private CharacterNeeds needs;
		private Need foodNeed;

		/// <inheritdoc/>
		public override void ComputeUtilities(GameObject subject, Option option)
		{
			base.ComputeUtilities(subject, option);

			// CharacterNeeds is looked up once and kept. A subject that lacks it is looked up
			// again on each call and always takes the else branch.
			if (needs == null)
			{
				needs = subject.GetComponent<CharacterNeeds>();
				if (needs != null)
				{
					foodNeed = needs.GetNeed("Food");
					Assertion.AssertNotNull(foodNeed);
				}
			}

			if (Component.IsCurrentScheduleMealTime() && foodNeed != null && foodNeed.Value < 50)
			{
				Rank = 1;
			}
			else
			{
				Rank = -10;
				Multiplier = 0;
			}
		}
	}
}
