/*
 * Shows one need as a localized name and a value bar, redrawn every frame from the bound Need
 * while one is set. Init binds a need and draws at once; Clear stops the redraws.
 */
namespace Game {
    using UnityEngine.UI;
    using Common;
    using UnityEngine;

    internal class NeedBarDisplay : AcademiaComponent {
        [SerializeField]
        private Text nameLabel;
        [SerializeField]
        private ColoredValueBar valueBar;
        [SerializeField]
        private ChangeIndicator changeIndicator;

        private Need need;

        private void Awake () {
            Assertion.AssertNotNull (nameLabel);
            Assertion.AssertNotNull (valueBar);
        }

        public void Init (Need need) {
            this.need = need;
            this.nameLabel.text = LocalizationCenter.GetTranslation (this.need.Name);

            UpdateDisplay ();
        }

        private void UpdateDisplay () {
            valueBar.Value = need.Value;

            if (changeIndicator != null) {
                // The change indicator is optional; when present, it shows whether the need's last
                // value change raised it.
                changeIndicator.UpdateDisplay (need.Increasing);
            }
        }

        public void Clear () {
            need = null;
        }

        private void Update () {
            if (need != null) {
                UpdateDisplay ();
            }
        }
    }
}
