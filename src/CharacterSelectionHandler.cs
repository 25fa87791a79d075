/*
 * Tracks which character is under the mouse each frame, shows a selection indicator on it, and
 * opens that character's staff context on a left click. Update projects the mouse through the
 * reference camera. It needs a tile under the pointer, no UI element under the pointer, and a
 * World-layer collider within a small circle whose parent chain holds a Character; if any check
 * fails, the hover is removed. A change of hovered character moves the indicator onto that
 * character, refreshes the selected-character display and dispatches a hover signal. ProcessClick
 * is registered with the input processor in Awake and acts only while a character is hovered.
 */
namespace Game {
    using Common;
    using Common.Input;
    using Common.Query;
    using Common.Signal;
    using TMPro;
    using UnityEngine;
    using UnityEngine.Assertions;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class CharacterSelectionHandler : SignalHandlerAcademiaComponent {
        [SerializeField]
        private string referenceCameraName;
        [SerializeField]
        private GameObject selectionIndicator;
        [SerializeField]
        private SelectedCharacterDisplay selectedCharacterDisplay;
        [SerializeField]
        private InputProcessor inputProcessor;

        private Transform selectionIndicatorTransform;
        private Camera referenceCamera;
        private Character currentCharacter;
        private int layer;
        private EventSystem eventSystem;

        /// <summary>
        /// One-slot buffer for the non-allocating overlap query, so at most one collider is
        /// examined even when several overlap.
        /// </summary>
        private Collider2D[] results = new Collider2D[1];

        protected override void Awake () {
            base.Awake ();
            Assertion.AssertNotNull (selectionIndicator);

            selectionIndicator.gameObject.Deactivate ();
            selectionIndicatorTransform = selectionIndicator.transform;

            referenceCamera = UnityUtils.GetRequiredComponent<Camera> (referenceCameraName);
            Assertion.AssertNotNull (referenceCamera);

            Assertion.AssertNotNull (selectedCharacterDisplay);
            Assertion.AssertNotNull (inputProcessor);
            inputProcessor.SetInputProcess (ProcessClick);

            // Stores a layer index, not a mask; it is shifted into a mask at the query, so layer 8
            // becomes 1 << 8 = 256.
            layer = LayerMask.NameToLayer ("World");
        }

        private void Start () {
            eventSystem = QuerySystem.Query<EventSystem> ("GetEventSystem");
            Assertion.AssertNotNull (eventSystem);
        }

        void Update () {
            if (selectionIndicator.gameObject.activeInHierarchy && currentCharacter != null) {
                // Keeps the indicator upright in world space while it is parented to the hovered
                // character.
                selectionIndicatorTransform.rotation = Quaternion.identity;
            }

            var worldPosition = referenceCamera.ScreenToWorldPoint (Input.mousePosition);
            var tile = TileUtils.ResolveTile (worldPosition);

            if (tile == null) {
                RemoveHover ();
                return;
            }

            if (eventSystem.IsPointerOverGameObject ()) {
                RemoveHover ();
                return;
            }

            Vector2 point = worldPosition;
            // Probes a circle of radius 0.05 world units around the cursor, limited to the World
            // layer.
            int count = Physics2D.OverlapCircleNonAlloc (point, 0.05f, results, 1 << layer);

            if (count == 0) {
                RemoveHover ();
                return;
            }

            var hit = results[0];

            if (hit == null) {
                RemoveHover ();
                return;
            }

            var character = UnityUtils.FindComponentThroughParent<Character> (hit.transform);

            if (character == null) {
                RemoveHover ();
                return;
            }

            // The work below runs only when the hovered character changes, so the display and the
            // signal are not repeated every frame while hovering the same character.
            if (currentCharacter != character) {
                currentCharacter = character;

                // Clears any leftover local rotation before AddToCenter takes the indicator.
                selectionIndicatorTransform.localEulerAngles = VectorUtils.ZERO;
                currentCharacter.AddToCenter (selectionIndicatorTransform);

                selectionIndicator.Activate ();
                selectedCharacterDisplay.UpdateDisplay (currentCharacter);
                GameSignals.UI_HOVERED.Dispatch ();
            }
        }

        private void ProcessClick () {
            if (currentCharacter == null) {
                return;
            }

            if (eventSystem.IsPointerOverGameObject ()) {
                return;
            }

            if (Input.GetMouseButtonDown (0)) {
                Signal signal = GameSignals.OPEN_STAFF_CONTEXT;
                // The signal object is shared, so parameters from an earlier dispatch are cleared
                // before the character is attached.
                signal.ClearParameters ();
                signal.AddParameter ("CharacterObject", currentCharacter.gameObject);
                signal.Dispatch ();

                GameSignals.UI_CLICKED.Dispatch ();
            }
        }

        private void RemoveHover () {
            if (currentCharacter == null) {
                return;
            }

            currentCharacter = null;

            // Detaches the indicator so it no longer follows the character it was placed on.
            selectionIndicatorTransform.SetParent (null);
            selectionIndicator.Deactivate ();
        }
    }

}
