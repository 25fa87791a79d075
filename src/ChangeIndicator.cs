/*
 * Shows whether a tracked value last rose or fell by flipping a graphic horizontally and
 * recoloring it. UpdateValue ignores changes within Comparison's tolerance, so the indicator keeps
 * its last direction until a real change.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using Academia;

namespace Game
{
	public class ChangeIndicator : AcademiaComponent
	{
		[SerializeField] Graphic graphic;
		[SerializeField] Color increasingColor = ColorUtils.GREEN;
		[SerializeField] Color decreasingColor = ColorUtils.RED;

		Transform graphicTransform;

		float value;

		void Awake()
		{
			Assertion.AssertNotNull(graphic);
			graphicTransform = graphic.transform;

			// Starts in the increasing state, and the stored value starts at 0.
			UpdateDisplay(true);
		}

		public void UpdateValue(float newValue)
		{
			if (Comparison.TolerantEquals(value, newValue)) return;

			UpdateDisplay(newValue > value);

			value = newValue;
		}

		public void UpdateDisplay(bool increasing)
		{
			// Caches the transform lazily in case UpdateDisplay is called before Awake.
			if (graphicTransform == null)
			{
				graphicTransform = graphic.transform;
			}
			if (increasing)
			{
				graphicTransform.SetXScale(1);
				graphic.color = increasingColor;
			} else {
				graphicTransform.SetXScale(-1);
				graphic.color = decreasingColor;
			}
		}
	}
}
