/*
 * Sets a label's text and colors it from a ratio on a min-mid-max gradient.
 */
using UnityEngine;
using UnityEngine.UI;
using Academia;
using Common;

namespace Game
{
	class RatioColoredText : AcademiaComponent
	{
		[SerializeField] Text text;
		[SerializeField] Color minColor = ColorUtils.RED;
		[SerializeField] Color midColor = ColorUtils.YELLOW;
		[SerializeField] Color maxColor = ColorUtils.GREEN;

		void Awake()
		{
			Assertion.AssertNotNull(text);
		}

		public void UpdateDisplay(string text, float ratio)
		{
			this.text.text = text;

			// Splits at 0.5: a ratio of 0.75 gives Lerp(mid, max, 0.5), and 0.25 gives Lerp(min,
			// mid, 0.5). Color.Lerp clamps, so ratios outside 0 to 1 give the end colors.
			if (ratio > 0.5f)
			{
				this.text.color = Color.Lerp(midColor, maxColor, (ratio - 0.5f) / 0.5f);
			} else
			{
				this.text.color = Color.Lerp(minColor, midColor, ratio / 0.5f);
			}
		}
	}
}
