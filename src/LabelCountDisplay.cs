/*
 * Shows a caption next to a count, with the count formatted through the AsCommaSeparated
 * extension. Both labels must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using Academia;
using Common;

namespace Game
{
	public class LabelCountDisplay : MonoBehaviour
	{
		[SerializeField] Text label;
		[SerializeField] Text countLabel;

		void Awake()
		{
			Assertion.AssertNotNull(label);
			Assertion.AssertNotNull(countLabel);
		}

		public void UpdateDisplay(string labelText, int count)
		{
			label.text = labelText;
			countLabel.text = count.AsCommaSeparated();
		}
	}
}
