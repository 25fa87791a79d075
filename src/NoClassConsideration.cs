/*
 * Utility consideration that ranks an option 20 for a student without a class and -10 once the
 * student has one.
 */
using Common;
using UtilityBrain;

using UnityEngine;

using Query = Common.Query.QuerySystem;

namespace Game
{

	[Group("Game.Student")]
	internal class NoClassConsideration : ComponentConsideration<Student>
	{
		public override void ComputeUtilities(GameObject subject, Option option)
		{
			base.ComputeUtilities(subject, option);

			if(!Component.HasClass)
			{
				Rank = 20;
			}
			else
			{
				Rank = -10;
			}
		}
	}

}
