/*
 * Builds the help panel's hotkey list once in Awake by instantiating one row per configured entry
 * under the content parent. It also closes the panel by dispatching the close-help signal whenever
 * blocking UI is cleared.
 */
using UnityEngine;
using Common;
using Common.Signal;

namespace Game
{
	public class HelpPanelHandler : SignalHandlerAcademiaComponent
	{
		[SerializeField] private RectTransform contentParent = null;
		[SerializeField] private GameObject rowPrefab = null;
		[SerializeField] private HelpHotkeyEntry[] entries = null;

		protected override void Awake()
		{
			base.Awake();

			Assertion.AssertNotNull(contentParent);
			Assertion.AssertNotNull(rowPrefab);
			// At least one entry is required before any row is built.
			Assertion.Assert(entries.Length > 0);

			Populate();
			AddSignalListener(GameSignals.CLEAR_BLOCKING_UI, Close);
		}

		private void Populate()
		{
			for(int i = 0; i < entries.Length; i++)
			{
				HelpHotkeyEntry entry = entries[i];
				GameObject hotkeyRow = GameObject.Instantiate<GameObject>(rowPrefab);
				HotkeyRowDisplay rowDisplay = hotkeyRow.GetComponent<HotkeyRowDisplay>();
				rowDisplay.Init(entry);

				RectTransform rowTransform = hotkeyRow.GetComponent<RectTransform>();
				rowTransform.SetParent(contentParent);
				// Scale is forced back to one after reparenting so each row keeps its prefab size
				// under the content parent.
				rowTransform.localScale = VectorUtils.ONE;
			}
		}

		private void Close(ISignalParameters parameters)
		{
			GameSignals.CLOSE_HELP_PANEL.Dispatch();
		}
	}
}
