/*
 * Rotates and stretches a character's shadow on request. Each instance registers with
 * CharacterShadowManager.Instance in Awake and unregisters in OnDestroy. UpdateShadow sets the
 * root's Z rotation and scales the shadow's Y to maxLength times lengthRatio.
 */
using UnityEngine;

using Common;

namespace Game
{
    public class CharacterShadow : MonoBehaviour
    {
        [SerializeField] private float maxLength = 3.0f;
        [SerializeField] private Transform shadowRoot = null;
        [SerializeField] private Transform shadowTransform = null;

        private const float TIME_LENGTH = 30f;
        private const float TIME_LENGTH_OFFSET = 15f;
        private const string SHADOW_LAYER = "Shadows";

        private void Awake()
        {
            Assertion.AssertNotNull(shadowRoot);
            Assertion.AssertNotNull(shadowTransform);

            CharacterShadowManager.Instance.Add(this);
        }

        private void OnDestroy()
        {
            CharacterShadowManager.Instance.Remove(this);
        }

        public void UpdateShadow(float angle, float lengthRatio)
        {
            shadowRoot.SetLocalZEulerAngle(angle);
            // For example, a ratio of 0.5 with the default maxLength of 3 gives a Y scale of 1.5.
            shadowTransform.SetYScale(maxLength * lengthRatio);
        }
    }
}
