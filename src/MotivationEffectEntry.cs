/*
 * Shows one line of text in a UI Text label that must be assigned in the inspector.
 */
using UnityEngine;

namespace Game
{
    internal class MotivationEffectEntry : AcademiaComponent
    {
        [SerializeField]
        private UnityEngine.UI.Text label = null;

        private void Awake()
        {
            Assertion.AssertNotNull(label);
        }

        public void SetText(string text)
        {
            label.text = text;
        }
    }
}
