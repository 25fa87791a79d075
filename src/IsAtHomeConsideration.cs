/*
 * Applies the configured rank and multiplier while the Schedule's in-school flag is false, and
 * zeroes the multiplier while that flag is true.
 */
using Common;
using UnityEngine;
using UtilityBrain;

namespace Game
{
	[Group("Game.Schedule")]
	public class IsAtHomeConsideration : ComponentConsideration<Schedule>
	{
		public NamedInt rankToUse { get; set; }
		public NamedFloat multiplierToUse { get; set; }

		/// <inheritdoc/>
		public override void ComputeUtilities(GameObject subject, Option option)
		{
			base.ComputeUtilities(subject, option);

			if (!Component.IsInSchool)
			{
				Rank = rankToUse.Value;
				Multiplier = multiplierToUse.Value;
			}
			else
			{
				Multiplier = 0;
			}
		}
	}
}
