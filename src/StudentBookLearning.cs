/*
 * Student reading behaviour. Each Learn call rolls against a game-variable chance, and on success
 * adds one point to a random subject from the sibling SubjectLearning and forces its thought
 * bubble.
 */
using UnityEngine;
using Common;

namespace Game
{
	public class StudentBookLearning : BookReadingLearning
	{
		private static readonly FloatGameVariable STUDENT_READING_LEARNING_CHANCE =
			new FloatGameVariable("StudentReadingLearningChance");

		private SubjectLearning subjectLearning;
		private ThoughtBubbleHandler thoughtBubble;

		void Awake()
		{
			subjectLearning = GetComponent<SubjectLearning>();
			Assertion.AssertNotNull(subjectLearning);

			thoughtBubble = GetComponent<ThoughtBubbleHandler>();
			Assertion.AssertNotNull(thoughtBubble);
		}

		public override void Learn()
		{
			// Random.value lies in 0..1, so a chance of 1 always passes.
			if (UnityEngine.Random.value > STUDENT_READING_LEARNING_CHANCE.Value)
			{
				return;
			}

			string subjectId = subjectLearning.GetRandomSubject();
			subjectLearning.AddPoints(subjectId, 1.0f);
			thoughtBubble.ForceShow(subjectId);
		}
	}
}
