/*
 * Planner action that keeps a character in class for a set duration on the world timeline, now and
 * then raising hands. Start caches the schedule, sets the duration timer and picks an animation
 * interval between 5 and 7. Update fails as soon as the schedule no longer calls for class.
 * Otherwise it rolls the animation chance each time the animation timer elapses. When the duration
 * runs out, it stops the hand animation and succeeds.
 */
using Common;
using GoapBrain;

using UnityEngine;

namespace Game
{

	[Group("Game.Student")]
	internal class StayInClass : ComponentAction<Character>
	{
		public NamedFloat duration { get; set; }
		public NamedFloat animationChance { get; set; }

		private Schedule schedule;
		private CountdownTimer durationTimer = new CountdownTimer(1.0f, "WorldTimeline");
		private CountdownTimer playAnimTimer = new CountdownTimer(1.0f, "WorldTimeline");

		public override GoapResult Start(GoapAgent agent)
		{
			base.Start(agent);

			if(schedule == null)
			{
				schedule = agent.GetComponent<Schedule>();
				Assertion.AssertNotNull(schedule);
			}

			durationTimer.Reset(duration.Value);
			playAnimTimer.Reset(Random.Range(5.0f, 7.0f));

			return GoapResult.RUNNING;
		}
		
		public override GoapResult Update(GoapAgent agent)
		{
			base.Update(agent);

			if(!schedule.IsCurrentScheduleRequiresClass())
			{
				return GoapResult.FAILED;
			}

			playAnimTimer.Update();
			if(playAnimTimer.HasElapsed())
			{
				// A draw at or below the chance plays the animation: with chance 0.3, a draw of
				// 0.25 raises hands and a draw of 0.6 does not.
				if(Comparison.TolerantLesserThanOrEquals(Random.value, animationChance.Value))
				{
					CachedComponent.PlayHandsAnimation("RaiseHands");
				}

				playAnimTimer.Reset();
			}

			durationTimer.Update();
			if(durationTimer.HasElapsed())
			{
				CachedComponent.StopHandsAnimation();
				return GoapResult.SUCCESS;
			}

			return GoapResult.RUNNING;
		}

		public override void OnFail(GoapAgent agent)
		{
			// The hand animation is also stopped on failure, because the early exit in Update
			// skips the stop call.
			base.OnFail(agent);

			CachedComponent.StopHandsAnimation();
		}
	}

}
