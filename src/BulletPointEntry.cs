/*
 * A pooled UI row that shows a label over a highlight background, with a toggle, an optional
 * colored action button and a strikethrough overlay. Callers fill it through the properties and
 * SetupButton. The stored callbacks run only when DoButtonAction is called or Toggle is set to
 * true. Recycle hands the row back to the SwarmItem that Awake found on the same object.
 */
using UnityEngine;
using Academia;
using UnityEngine.UI;
using System;
using Common;

namespace Game
{
	public class BulletPointEntry : AcademiaComponent
	{
		[SerializeField] Text label;
		[SerializeField] Image highlightBackground;
		[SerializeField] Toggle toggle;
		[SerializeField] Button button;
		[SerializeField] Image buttonBackground;
		[SerializeField] Text buttonLabel;
		[SerializeField] Image strikethrough;
		Action buttonAction;
		Action onSelectAction;

		SwarmItem swarm;

		[SerializeField] Color positiveColor = ColorUtils.GREEN;
		[SerializeField] Color negativeColor = ColorUtils.RED;

		void Awake()
		{
			Assertion.AssertNotNull(label);
			Assertion.AssertNotNull(highlightBackground);
			Assertion.AssertNotNull(toggle);
			Assertion.AssertNotNull(button);
			Assertion.AssertNotNull(buttonBackground);
			Assertion.AssertNotNull(buttonLabel);
			Assertion.AssertNotNull(strikethrough);

			// Every row starts without a strikethrough. Awake runs once per object, so a recycled
			// row keeps its strikethrough state until HideStrikethrough is called.
			HideStrikethrough();

			swarm = GetComponent<SwarmItem>();
			Assertion.AssertNotNull(swarm);
		}

		public string Label {
			get{ return label.text; }
			set{ label.text = value; }
		}

		public Color HighlightBackgroundColor {
			get{return highlightBackground.color;}
			set{highlightBackground.color = value;}
		}

		public ToggleGroup ToggleGroup {
			get{return toggle.group;}
			set{toggle.group = value;}
		}

		public bool ToggleInteractable {
			get{return toggle.interactable;}
			set{toggle.interactable = value;}
		}

		public Action ButtonAction{set{buttonAction = value;}}

		public Action OnSelectAction{set{onSelectAction = value;}}

		public void SetupButton(string text, bool positive, Action buttonAction)
		{
			buttonLabel.text = text;
			buttonBackground.color = positive ? positiveColor : negativeColor;
			this.buttonAction = buttonAction;
		}

		public void HideButton()
		{ button.gameObject.Deactivate(); }

		public void ShowButton()
		{ button.gameObject.Activate(); }

		public void DoButtonAction()
		{
			if (buttonAction != null)buttonAction();
		}

		public void ShowStrikethrough()
		{ strikethrough.gameObject.Activate(); }

		public void HideStrikethrough()
		{ strikethrough.gameObject.Deactivate(); }

		public void Recycle()
		{ swarm.Recycle(); }

		/// <summary>
		/// Write-only. Setting true runs onSelectAction if one is set, while setting false does
		/// nothing and never changes the toggle itself.
		/// </summary>
		public bool Toggle {set{if (value && onSelectAction != null) onSelectAction();}}
	}
}
