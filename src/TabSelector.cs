/*
 * A single tab toggle in a tab bar. Init names the tab, localizes its label and puts it in a
 * toggle group, and ToggleTab dispatches the refresh-objects-panel signal with the tab name when
 * the tab turns on. When no toggle in the group is left on, the same signal goes out with an empty
 * name.
 */
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	internal class TabSelector : MonoBehaviour
	{
		[SerializeField]
		private Toggle toggle;
		[SerializeField]
		private Text tabLabel;
		[SerializeField]
		private string tabName;

		public string TabName
		{
			get
			{
				return tabName;
			}
		}

		public void Init(string tabName, ToggleGroup toggleGroup)
		{
			RectTransform rectTransform = transform as RectTransform;
			// Forces a scale of one, whatever parent the tab was placed under.
			rectTransform.localScale = Vector3.one;
			this.tabName = tabName;
			tabLabel.text = LocalizationCenter.GetTranslation(this.tabName);
			toggle.group = toggleGroup;
		}

		public string TabLabelText
		{
			get
			{
				return tabLabel.text.Trim();
			}
		}

		public void UpdateLabel()
		{
			Assertion.AssertNotEmpty(tabName);
			tabLabel.text = LocalizationCenter.GetTranslation(tabName);
		}

		public void ToggleTab(bool flag)
		{
			if (flag)
			{
				Signal signal = GameSignals.REFRESH_OBJECTS_PANEL;
				// The signal object is shared, so its old parameters are cleared before Name is
				// set.
				signal.ClearParameters();
				signal.AddParameter("Name", tabName);
				signal.Dispatch();

			}
			// This is checked whether the tab turned on or off, so turning the last tab off sends
			// an empty name.
			if (!toggle.group.AnyTogglesOn())
			{
				Signal signal = GameSignals.REFRESH_OBJECTS_PANEL;
				signal.ClearParameters();
				signal.AddParameter("Name", string.Empty);
				signal.Dispatch();
			}
		}
	}
}
