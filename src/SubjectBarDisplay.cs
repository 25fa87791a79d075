/*
 * One subject row. Init stores a student's learning data and draws its translated name, whole
 * points out of 100 and bar. On each hour change, an active row redraws one frame later from the
 * same data, so it tracks point changes without another Init.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	class SubjectBarDisplay : AcademiaComponent
	{
		[SerializeField]
		private Text label;
		[SerializeField]
		private Text pointsLabel;
		[SerializeField]
		private ColoredValueBar bar;

		private SubjectLearningData learningData;

		void Awake()
		{
			Assertion.AssertNotNull(label);
			Assertion.AssertNotNull(pointsLabel);
			Assertion.AssertNotNull(bar);

			GameSignals.HOUR_CHANGED.AddListener(OnHourChanged);
		}

		void OnDestroy()
		{
			GameSignals.HOUR_CHANGED.RemoveListener(OnHourChanged);
		}

		public void Init(SubjectLearningData learningData)
		{
			this.learningData = learningData;
			UpdateDisplay();
		}

		public void UpdateDisplay(string subjectName, int score)
		{
			label.text = LocalizationCenter.GetTranslation(subjectName);
			pointsLabel.text = score + " / 100";
			bar.Value = score;
		}

		private void UpdateDisplay()
		{
			if (learningData == null)
			{
				return;
			}
			// Points are clamped to 0..100 by the data and then truncated, so 57.9 shows as "57 /
			// 100".
			UpdateDisplay(learningData.Subject, (int)learningData.Points);
		}

		private void OnHourChanged(Common.Signal.ISignalParameters parameters)
		{
			// StartCoroutine needs an active object, so inactive rows skip the hourly redraw.
			if (gameObject.activeInHierarchy)
			{
				StartCoroutine(UpdateDisplayAfterOneFrame());
			}
		}

		private System.Collections.IEnumerator UpdateDisplayAfterOneFrame()
		{
			yield return null;
			UpdateDisplay();
		}

		public void Show()
		{
			label.gameObject.Activate();
			bar.gameObject.Activate();
		}

		public void Hide()
		{
			label.gameObject.Deactivate();
			bar.gameObject.Deactivate();
		}
	}
}
