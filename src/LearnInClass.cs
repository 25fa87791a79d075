/*
 * Planner action for attending class. Each start resolves the current schedule entry and gives its
 * subject a base 0.2 points, plus one segment's worth more when a random roll passes a check built
 * from the agent's motivation and, if found, the teacher's ability in that subject. Agent
 * components are fetched on first use and cached.
 */
using Common;
using UnityEngine;

namespace Game
{
	[Group("Game.Subject")]
	public class LearnInClass : GoapBrain.ComponentAction<SubjectLearning>
	{
		private Schedule schedule;
		private Motivation motivation;
		private ThoughtBubbleHandler thoughtBubble;

		private static readonly IntGameVariable MAX_LEARNING_POINTS = new IntGameVariable("MaxLearningPoints");
		private static readonly IntGameVariable DAYS_PER_YEAR = new IntGameVariable("DaysPerYear");
		private static readonly FloatGameVariable TARGET_LEARNING_POINTS_ALLOWANCE =
			new FloatGameVariable("TargetLearningPointsAllowance");

		/// <summary>
		/// A negative value means not yet computed; being static, it is filled once by the first
		/// Start and shared by every instance.
		/// </summary>
		private static float LEARNING_POINTS_PER_SEGMENT = float.MinValue;

		private const float BASE_LEARNING = 0.2f;

		public static float LearningPointsPerDay
		{
			// Points per day are the yearly maximum spread over the days scaled by the allowance,
			// e.g. 100 / (200 * 0.5) = 1.0.
			get { return MAX_LEARNING_POINTS.Value / (DAYS_PER_YEAR.Value * TARGET_LEARNING_POINTS_ALLOWANCE.Value); }
		}

		public override GoapBrain.GoapResult Start(GoapBrain.GoapAgent agent)
		{
			base.Start(agent);

			CacheComponents(agent);

			if (LEARNING_POINTS_PER_SEGMENT < 0.0f)
			{
				// A day counts as five segments here, so a passed check adds a fifth of the daily
				// rate, e.g. 1.0 / 5 = 0.2.
				LEARNING_POINTS_PER_SEGMENT = LearningPointsPerDay / 5.0f;
				Assertion.Assert(LEARNING_POINTS_PER_SEGMENT > 0.0f);
			}

			ScheduleEntry currentEntry = schedule.ResolveCurrentSchedule();

			// Range(0, 101) yields 0 to 100, and rolling above the check value means only base
			// learning. With motivation 60 and ability 80 the check is 30 + 40 = 70, so rolls 0 to
			// 70 pass.
			if (UnityEngine.Random.Range(0, 101) > ComputePerformanceCheckValue(currentEntry))
			{
				CachedComponent.AddPoints(currentEntry.SubjectId, BASE_LEARNING);
				return GoapBrain.GoapResult.SUCCESS;
			}

			CachedComponent.AddPoints(currentEntry.SubjectId, BASE_LEARNING + LEARNING_POINTS_PER_SEGMENT);
			thoughtBubble.Show(currentEntry.SubjectId);

			return GoapBrain.GoapResult.SUCCESS;
		}

		private void CacheComponents(GoapBrain.GoapAgent agent)
		{
			if (schedule == null)
			{
				schedule = agent.GetComponent<Schedule>();
				Assertion.AssertNotNull(schedule);
			}

			if (motivation == null)
			{
				motivation = agent.GetComponent<Motivation>();
				Assertion.AssertNotNull(motivation);
			}

			if (thoughtBubble == null)
			{
				thoughtBubble = agent.GetComponent<ThoughtBubbleHandler>();
				Assertion.AssertNotNull(motivation);
			}
		}

		private float ComputePerformanceCheckValue(ScheduleEntry scheduleEntry)
		{
			float motivationCalc = (motivation.Value / 100.0f) * 50.0f;

			Teacher teacher = TeachersManager.FindTeacher(scheduleEntry);
			if (teacher == null)
			{
				return motivationCalc;
			}

			TeacherAbility ability = teacher.Abilities.GetAbility(scheduleEntry.SubjectId);
			Assertion.AssertNotNull(ability, scheduleEntry.SubjectId, teacher.gameObject);

			float abilityCalc = (ability.Points / 100.0f) * 50.0f;
			return motivationCalc + abilityCalc;
		}
	}
}
