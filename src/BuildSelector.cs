/*
 * A toggle-driven build button. Init copies an input mode and a tile item id from a
 * BuildSelectorObject, sets the label, and wires optional signals. InitSprite later fills the
 * image. Turning the toggle on calls Activate, which dispatches CHANGE_POINTER_BEHAVIOUR with
 * those values and may push an input layer. Turning it off calls Deactivate only if Activate ran;
 * Deactivate resets the pointer to "Nothing" and pops the layer. Init must run before InitSprite,
 * OnDestroy, Activate or Deactivate, because they all read buildSelectorObject.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
    // A view/controller pointed toward instantiating buildable objects within academia.
    class BuildSelector : AcademiaComponent {

        private BuildSelectorObject buildSelectorObject;

        [SerializeField]
        private string inputLayerName;

        [SerializeField]
        private string inputMode;

        [SerializeField]
        private string tileItemId;

        [SerializeField]
        private Toggle toggle;

        [SerializeField]
        private Image selectorImage;

        [SerializeField]
        private Text nameLabel;

        [SerializeField]
        private SetToggleOnSignal toggleOnHandler;

        [SerializeField]
        private SetToggleOnSignal toggleOffHandler;

        /// <summary>
        /// Activate sets this and Deactivate clears it. A toggle-off on a selector that was never
        /// activated therefore sends no reset and pops no layer.
        /// </summary>
        private bool activated = false;

        private void Awake() {
            Assertion.AssertNotNull(toggle);
            Assertion.AssertNotNull(nameLabel);
            Assertion.AssertNotNull(selectorImage);
            Assertion.AssertNotNull(toggleOnHandler);
            Assertion.AssertNotNull(toggleOffHandler);
        }

        public void Init(BuildSelectorObject buildSelectorObject, ToggleGroup toggleGroup) {
            this.buildSelectorObject = buildSelectorObject;

            RectTransform rTransform = transform as RectTransform;
            // Forces a unit scale, whatever scale the instance took on when it was placed under
            // its parent.
            rTransform.localScale = Vector3.one;
            toggle.group = toggleGroup;

            this.inputMode = buildSelectorObject.InputMode;
            this.tileItemId = buildSelectorObject.TileItemId;

            // Let's try asking the localization center for a string to display.
            string name = LocalizationCenter.GetRawTranslation(buildSelectorObject.Name);
            // Falls back to the untranslated name when the lookup returns null or empty.
            name = string.IsNullOrEmpty(name) ? buildSelectorObject.Name : name;

            // Each space becomes a line break, so "Study Desk" is shown on two lines.
            name = name.Replace(' ', '\n');
            nameLabel.text = name;

            // An empty signal name leaves that handler as it was.
            if (!string.IsNullOrEmpty(buildSelectorObject.ToggleOnSignal)) {
                toggleOnHandler.SetSignal(buildSelectorObject.ToggleOnSignal);
            }

            if(!string.IsNullOrEmpty(buildSelectorObject.ToggleOffSignal)) {
                toggleOffHandler.SetSignal(buildSelectorObject.ToggleOffSignal);
            }

            if(!string.IsNullOrEmpty(buildSelectorObject.EnableSignal)) {
                // These listeners switch interactability. OnDestroy removes them under the same
                // emptiness checks.
                GameSignals.GetSignal(buildSelectorObject.EnableSignal).AddListener(EnableToggle);
            }

            if(!string.IsNullOrEmpty(buildSelectorObject.DisableSignal)) {
                GameSignals.GetSignal(buildSelectorObject.DisableSignal).AddListener(DisableToggle);
            }
        }

        public void InitSprite() {
            PackedTextureEntry entry = PackedTextureManager.GetPackedTextureEntry(buildSelectorObject.SpriteId);

            // A sprite that is not in a packed texture is requested from the streaming pool
            // instead.
            if (entry == null) {
                Sprite sprite = StreamingTexturePool.RequestSprite(buildSelectorObject.SpriteId);
                Assertion.AssertNotNull(sprite);

                selectorImage.sprite = sprite;
            } else {

                selectorImage.sprite = entry.Sprite;

            }
        }

        private void OnDestroy() {
            if (!string.IsNullOrEmpty(buildSelectorObject.EnableSignal)) {
                GameSignals.GetSignal(buildSelectorObject.EnableSignal).RemoveListener(EnableToggle);
            }

            if (!string.IsNullOrEmpty(buildSelectorObject.DisableSignal)) {
                GameSignals.GetSignal(buildSelectorObject.DisableSignal).RemoveListener(DisableToggle);
            }
        }

        public void Activate() {
            Signal changePointerSignal = GameSignals.CHANGE_POINTER_BEHAVIOUR;
            // The signal object is shared, so parameters left by earlier dispatches are cleared
            // before new ones are added.
            changePointerSignal.ClearParameters();
            changePointerSignal.AddParameter("InputMode", inputMode);
            changePointerSignal.AddParameter("TileItemId", tileItemId);
            changePointerSignal.AddParameter("Requestor", gameObject);
            changePointerSignal.Dispatch();

            // Pushes only when the data asks for it and a layer name is set. Deactivate pops under
            // the same condition, so pushes and pops stay paired.
            if(buildSelectorObject.PushInputLayer && !string.IsNullOrEmpty(inputLayerName)) {
                InputLayerUtils.PushInputLayer(inputLayerName);
            }

            activated = true;
        }

        public void Deactivate() {
            Signal changePointerSignal = GameSignals.CHANGE_POINTER_BEHAVIOUR;
            changePointerSignal.ClearParameters();
            // The reset carries only the input mode, with no TileItemId or Requestor.
            changePointerSignal.AddParameter("InputMode", "Nothing");
            changePointerSignal.Dispatch();

            if (buildSelectorObject.PushInputLayer && !string.IsNullOrEmpty(inputLayerName)) {
                InputLayerUtils.PopInputLayer(inputLayerName);
            }

            activated = false;
        }

        public bool ToggleValue {
            set {
                // True always activates, even when already active. False deactivates only after an
                // activation.
                if (value == true) {
                    Activate();
                } else {
                    if (activated) {
                        Deactivate();
                    }

                }
            }
        }

        public void Unselect() {
            toggle.isOn = false;
        }

        public BuildSelectorObject BuildSelectorObject {
            get {
                return buildSelectorObject;
            }
        }

        public Toggle Toggle {
            get {
                return toggle;
            }
        }

        #region Signal Listeners
        private void EnableToggle(ISignalParameters parameters) {
            toggle.interactable = true;
        }

        private void DisableToggle(ISignalParameters parameters) {
            toggle.interactable = false;
        }
        #endregion
    }
}
