/*
 * Pairs a text label with a ColoredValueBar, setting both in one call and showing or hiding both
 * objects together; the bar's color follows its value.
 */
using UnityEngine;
using UnityEngine.UI;
using Academia;
using Common;

namespace Game
{
	public class LabelBarPair : AcademiaComponent
	{
		[SerializeField] Text label;
		[SerializeField] ColoredValueBar bar;

		void Awake()
		{
			Assertion.AssertNotNull(label);
			Assertion.AssertNotNull(bar);
		}

		public void UpdateDisplay(string labelText, float barValue)
		{
			label.text = labelText;
			bar.Value = barValue;
		}

		public void Hide()
		{
			label.gameObject.Deactivate();
			bar.gameObject.Deactivate();
		}

		public void Show()
		{
			label.gameObject.Activate();
			bar.gameObject.Activate();
		}
	}
}
