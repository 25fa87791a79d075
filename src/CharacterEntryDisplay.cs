/*
 * Fills one grid entry from a character: UpdateDisplay writes its name to the label and passes its
 * view to the portrait, while the background color stays a separate setting.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	/// <summary>
	/// A grid entry showing one character: name, portrait and a background.
	/// </summary>
	public class CharacterEntryDisplay : MonoBehaviour
	{
		[SerializeField]
		private Text nameLabel;
		[SerializeField]
		private CharacterUiPortrait portrait;
		[SerializeField]
		private Image background;

		private void Awake()
		{
			Assertion.AssertNotNull(nameLabel);
			Assertion.AssertNotNull(portrait);
			Assertion.AssertNotNull(background);
		}

		/// <summary>
		/// Leaves the background color as it is; callers or overrides set it through
		/// BackgroundColor.
		/// </summary>
		public virtual void UpdateDisplay(Character character)
		{
			nameLabel.text = character.CharacterName;
			portrait.UpdateDisplay(character.View);
		}

		public virtual Color BackgroundColor
		{
			get { return background.color; }
			set { background.color = value; }
		}

		protected Image Background
		{
			get { return background; }
		}
	}
}
