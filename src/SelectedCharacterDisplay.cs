/*
 * Writes the character's name and its localized current action into paired labels. Each value goes
 * into both a Text label and a TextMeshProUGUI label, so each pair always shows the same string.
 */
namespace Game {
    using TMPro;
    using UnityEngine.UI;
    using Common;
    using UnityEngine;

    public class SelectedCharacterDisplay : AcademiaComponent {
        [SerializeField]
        private Text contentFitterNameLabel;
        [SerializeField]
        private TextMeshProUGUI nameLabel;
        [SerializeField]
        private Text contentFitterStatusLabel;
        [SerializeField]
        private TextMeshProUGUI statusLabel;

        private void Awake () {
            Assertion.AssertNotNull (contentFitterNameLabel);
            Assertion.AssertNotNull (nameLabel);
            Assertion.AssertNotNull (contentFitterStatusLabel);
            Assertion.AssertNotNull (statusLabel);
        }

        public void UpdateDisplay (Character character) {
            contentFitterNameLabel.text = character.CharacterName;
            nameLabel.text = character.CharacterName;

            // A null or empty description clears both status labels without asking for a
            // translation.
            if (string.IsNullOrEmpty (character.ActionDescription)) {
                contentFitterStatusLabel.text = string.Empty;
                statusLabel.text = string.Empty;
            } else {
                // The translation key is the description with an Actions/ prefix, so a description
                // of Eat looks up Actions/Eat.
                string description = LocalizationCenter.GetTranslation ("Actions/" + character.ActionDescription);
                contentFitterStatusLabel.text = description;
                statusLabel.text = description;
            }
        }
    }
}
