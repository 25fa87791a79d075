/*
 * Shows one subject row: the translated subject name, a value bar and a value/maximum label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	internal class TeacherSubjectInfoDisplay : AcademiaComponent
	{
		[SerializeField]
		private Text subjectLabel;

		[SerializeField]
		private ColoredValueBar valueBar;

		[SerializeField]
		private Text valueLabel;

		public void UpdateDisplay(string subject, int value, int maxValue)
		{
			this.subjectLabel.text = LocalizationCenter.GetTranslation(subject);
			this.valueBar.Value = value;
			this.valueLabel.text = string.Format("{0}/{1}", value, maxValue);
		}

		/// <summary>
		/// The maximum shown is fixed at 100, the top of the Doctorate range, whatever the
		/// teacher's degree.
		/// </summary>
		public void UpdateDisplay(TeacherAbility ability)
		{
			this.subjectLabel.text = LocalizationCenter.GetTranslation(ability.Id);
			valueBar.Value = ability.Points;
			valueLabel.text = string.Format("{0}/{1}", ability.Points, 100);
		}
	}
}
