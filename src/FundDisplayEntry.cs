/*
 * Shows one funds line whose color marks a gain or a loss. Each Init overload fills the label
 * through the matching UpdateDisplay and then starts the timed recycle, so the entry is shown
 * before its timer runs.
 */
using Common;
using Common.Query;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	internal class FundDisplayEntry : AcademiaComponent
	{
		[SerializeField] private TextMeshProUGUI fundsLabel = null;
		[SerializeField] private TimedRecycle timedRecycle = null;

		[SerializeField] private Color addColor = ColorUtils.GREEN;
		[SerializeField] private Color deductColor = ColorUtils.RED;

		private void Awake()
		{
			Assertion.AssertNotNull(fundsLabel);
			Assertion.AssertNotNull(timedRecycle);
		}

		public void Init(int value, string item)
		{
			UpdateDisplay(value, item);
			timedRecycle.Begin();
		}

		public void Init(string text, bool positive)
		{
			UpdateDisplay(text, positive);
			timedRecycle.Begin();
		}

		public void UpdateDisplay(int value, string item)
		{
			fundsLabel.text = TextUtils.AsSignedText(value) + ": " + item;

			// Zero counts as a gain: a value of 0 gets addColor, while -5 gets deductColor.
			if (value >= 0)
			{
				fundsLabel.color = addColor;
			}
			else
			{
				fundsLabel.color = deductColor;
			}
		}

		public void UpdateDisplay(string text, bool positive)
		{
			fundsLabel.text = text;
			fundsLabel.color = positive ? addColor : deductColor;
		}
	}
}
