/*
 * Wraps a to-do section's header row: a main label plus an optional info label whose text, color
 * and visibility are set separately.
 */
using Common;
using UnityEngine.UI;
using UnityEngine;

namespace Game {
    public class TodoHeaderItem : AcademiaComponent {

        [SerializeField] Text label;
        [SerializeField] Text infoLabel;

        /// <summary>
        /// Both labels must be assigned in the inspector, since every property and method reads or
        /// writes them directly.
        /// </summary>
        void Awake() {
            Assertion.AssertNotNull(label);
            Assertion.AssertNotNull(infoLabel);
        }

        public string Label {
            get {
                return label.text;
            }

            set {
                label.text = value;
            }
        }

        public string InfoLabel {
            get {
                return infoLabel.text;
            }

            set {
                infoLabel.text = value;
            }
        }

        public void ShowInfoLabel() {
            infoLabel.gameObject.Activate();
        }

        public void HideInfoLabel() {
            infoLabel.gameObject.Deactivate();
        }

        public Color InfoLabelColor {
            get {
                return infoLabel.color;
            }

            set {
                infoLabel.color = value;
            }
        }
    }
}
