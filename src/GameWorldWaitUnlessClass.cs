/*
 * Runs the base timed wait, but fails it on any update where the agent's Schedule says class is
 * required now. The Schedule is fetched on the first Start and reused after that.
 */
using Common;
using GoapBrain;
using System;
using UnityEngine;

namespace Game
{
	///<summary>
	///Action implementation.
	///</summary>
	[Group("Game.Schedule")]
	public class GameWorldWaitUnlessClass : GameWorldTimedWait
	{
		private Schedule schedule;

		///<summary>
		///Default constructor.
		///</summary>
		public GameWorldWaitUnlessClass()
		{
		}

		/// <inheritdoc/>
		public override GoapResult Start(GoapAgent agent)
		{
			if (schedule == null)
			{
				schedule = agent.GetComponent<Schedule>();
				Assertion.AssertNotNull(schedule);
			}
			return base.Start(agent);
		}

		/// <inheritdoc/>
		public override GoapResult Update(GoapAgent agent)
		{
			if (schedule.IsCurrentScheduleRequiresClass())
			{
				return GoapResult.FAILED;
			}

			return base.Update(agent);
		}
	}
}
