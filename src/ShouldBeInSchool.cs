/*
 * Condition that calls the Schedule's ShouldBeInSchool with the configured allowLate flag.
 */
using GoapBrain;
using Common;
using UnityEngine;

namespace Game
{
	[Group("Game.Schedule")]
	internal class ShouldBeInSchool : ComponentConditionResolver<Schedule>
	{
		public NamedBool allowLate { get; set; }

		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);

			return CachedComponent.ShouldBeInSchool(allowLate.Value);
		}
	}
}
