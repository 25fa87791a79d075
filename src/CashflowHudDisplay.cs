/*
 * Refreshes a colored label each time the cashflow-changed signal fires, showing the daily
 * cashflow as signed text with the flag true when it is zero or more. Nothing writes the label at
 * startup, only on that signal.
 */
using Common.Signal;
using Common;
using UnityEngine;

namespace Game
{
	public class CashflowHudDisplay : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private ColoredLabel cashflowLabel;

		protected override void Awake()
		{
			base.Awake();

			Assertion.AssertNotNull(cashflowLabel);

			AddSignalListener(GameSignals.CASHFLOW_CHANGED, UpdateDisplay);
		}

		private void UpdateDisplay(ISignalParameters parameters)
		{
			UpdateDisplay();
		}

		private void UpdateDisplay()
		{
			int cashflow = CashflowManager.GetDailyCashflow();
			cashflowLabel.UpdateDisplay(cashflow.AsSignedText(), cashflow >= 0);
		}
	}
}
