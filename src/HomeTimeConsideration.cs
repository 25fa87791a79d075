/*
 * Gives an option a fixed Rank of 20 when the Schedule reports home time, and otherwise zeroes its
 * Multiplier.
 */
using Common;
using UnityEngine;
using UtilityBrain;

namespace Game
{
	[Group("Game.Schedule")]
	internal class HomeTimeConsideration : ComponentConsideration<Schedule>
	{
		/// <inheritdoc/>
		public override void ComputeUtilities(GameObject subject, Option option)
		{
			base.ComputeUtilities(subject, option);

			if (Component.IsHomeTime()) // Ok if it's home time
			{
				Rank = 20;
			}
			else // Otherwise, zero
			{
				Multiplier = 0;
			}
		}
	}
}
