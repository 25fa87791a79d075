/*
 * Utility consideration for a student: once the student has a class it zeroes the option's
 * multiplier, otherwise it raises the option's rank to 40.
 */
using Common;
using UtilityBrain;

using UnityEngine;

using Query = Common.Query.QuerySystem;

namespace Game
{

	[Group("Game.Student")]
	internal class ClassroomAssignmentConsideration : ComponentConsideration<Student>
	{
		public override void ComputeUtilities(GameObject subject, Option option)
		{
			base.ComputeUtilities(subject, option);

			if(Component.HasClass)
			{
				Multiplier = 0.0f;
			}
			else
			{
				Rank = 40;
			}
		}
	}

}
