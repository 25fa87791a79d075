/*
 * Shows the current teacher count in a UI label, refreshed whenever a managed character is added
 * or removed.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
    
    /// <summary>
    /// Whenever a new teacher appears or disappears,
    /// update the label with how many teachers we currently have.
    /// </summary>
    public class TeacherCountDisplay : AcademiaComponent {
        [SerializeField] private Text countLabel;

        private void Awake() {
            Assertion.AssertNotNull(countLabel);
            // Shows 0 until the first add or remove signal arrives.
            countLabel.text = "0";
            GameSignals.MANAGED_CHARACTER_ADDED.AddListener(
                UpdateDisplay
            );
            GameSignals.MANAGED_CHARACTER_REMOVED.AddListener(
                UpdateDisplay
            );
        }

        /// <summary>
        /// The signals are static, so listeners are removed here to keep them from calling into a
        /// destroyed component.
        /// </summary>
        private void OnDestroy() {
            GameSignals.MANAGED_CHARACTER_ADDED.RemoveListener(
                UpdateDisplay
            );
            GameSignals.MANAGED_CHARACTER_REMOVED.RemoveListener(
                UpdateDisplay
            );
        }

        private void UpdateDisplay(ISignalParameters parameters) {
            // Recounts teachers on any managed character change, not only changes that involve
            // teachers.
            countLabel.text = TextUtils.AsCommaSeparated(
                StaffType.TEACHER.Count
            );
        }
    }
}
