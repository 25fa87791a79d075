/*
 * One help row: the key is shown as stored, while the function name is translated through the key
 * "Hotkeys/" plus that name, e.g. Hotkeys/Pause.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

namespace Game
{
	public class HotkeyRowDisplay : AcademiaComponent
	{
		[SerializeField] private Text keyLabel = null;
		[SerializeField] private Text functionLabel = null;

		private void Awake()
		{
			Assertion.AssertNotNull(keyLabel);
			Assertion.AssertNotNull(functionLabel);
		}

		public void Init(HelpHotkeyEntry entry)
		{
			keyLabel.text = entry.Key;
			functionLabel.text = LocalizationCenter.GetTranslation("Hotkeys/" + entry.Function);
		}
	}
}
