/*
 * Persisted points for one subject. Add accumulates without limit, while the Points getter clamps
 * to 0..100, so a stored 120 reads and saves as 100.
 */
using UnityEngine;

namespace Game
{
	[System.Serializable]
	public class SubjectLearningData
	{
		[SerializeField]
		private string subject;
		[SerializeField]
		private float points;

		public SubjectLearningData()
		{
		}

		public SubjectLearningData(string subject)
		{
			this.subject = subject;
		}

		[Persist]
		public string Subject
		{
			get { return subject; }
			set { subject = value; }
		}

		[Persist]
		public float Points
		{
			get { return Mathf.Clamp(points, 0.0f, 100.0f); }
			set { points = value; }
		}

		public void Add(float pointAmount)
		{
			points += pointAmount;
		}
	}
}
