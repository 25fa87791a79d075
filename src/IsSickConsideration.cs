/*
 * Utility consideration that sets the option's rank from rankToUse for a sick subject and
 * otherwise zeroes its multiplier.
 */
using UnityEngine;
using Common;

namespace Game
{
	[Group("Game.Health")]
	public class IsSickConsideration : UtilityBrain.ComponentConsideration<Health>
	{
		public NamedInt rankToUse { get; set; }
		
		public override void ComputeUtilities(GameObject subject, UtilityBrain.Option option)
		{
			base.ComputeUtilities(subject, option);

			if(Component.IsSick)
			{
				Rank = rankToUse.Value;
			}
			else
			{
				Multiplier = 0f;
			}
		}
	}
}
