/*
 * Utility consideration that zeroes the option's multiplier for a sick subject and otherwise keeps
 * the base result.
 */
using UnityEngine;
using Common;

namespace Game
{
	[Group("Game.Health")]
	public class IsNotSickConsideration : UtilityBrain.ComponentConsideration<Health>
	{
		public override void ComputeUtilities(GameObject subject, UtilityBrain.Option option)
		{
			base.ComputeUtilities(subject, option);

			if(Component.IsSick)
			{
				Multiplier = 0f;
			}
		}
	}
}
