/*
 * Writes a signed integer, or given text, into a label and colors it with positiveColor or
 * negativeColor.
 */
using UnityEngine;
using Academia;
using UnityEngine.UI;
using Common;

namespace Game
{
	class ColoredLabel : MonoBehaviour
	{
		[SerializeField] Text label;
		[SerializeField] Color positiveColor;
		[SerializeField] Color negativeColor;
		[SerializeField] bool hideIfZero;

		void Start ()
		{
			Assertion.AssertNotNull(label);
		}

		public void UpdateDisplay(int value)
		{
			// With hideIfZero, a value of 0 blanks the text and leaves the color unchanged.
			// Otherwise 0 counts as positive.
			if (value.Equals(0) && hideIfZero)
			{
				label.text = string.Empty;
				return;
			}

			Color color = value >= 0 ? positiveColor : negativeColor;
			label.color = color;
			label.text = value.AsSignedText();
		}

		public void UpdateDisplay(int value, string suffix)
		{
			UpdateDisplay(value);
			// The suffix is still appended when hideIfZero blanked the label, so 0 shows only the
			// suffix.
			label.text += suffix;
		}

		public void UpdateDisplay(string text, bool positive)
		{
			label.text = text;
			label.color = positive ? positiveColor : negativeColor;
		}
	}
}
