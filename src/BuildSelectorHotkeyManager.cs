using UnityEngine;

namespace Game {
    // Handles inputs related to selecting objects from the build panel.
    public class BuildSelectorHotkeyManager : MonoBehaviour {

        [SerializeField]
        private KeyCode inputKey;

        [SerializeField]
        private string buttonName;

        private GameObject buildSelectorGO;
        private BuildSelector buildSelector;

        private void Awake() {
            // The InputProcessor on this object calls ExecuteUpdate, so input is read only when
            // that processor runs it.
            InputProcessor inputProcessor = GetComponent<InputProcessor>();
            Assertion.AssertNotNull(inputProcessor);

            inputProcessor.SetInputProcess(ExecuteUpdate);
        }

        private void ExecuteUpdate() {
            // GetKeyDown is true only on the frame the key is pressed, so holding it flips the
            // toggle once.
            if (!Input.GetKeyDown(inputKey)) { return; }

            // The selector is found by GameObject name each time, e.g. the "Id.BuildSelector"
            // names set by BuildSelectorGroup.
            buildSelectorGO = GameObject.Find(buttonName);
            if (buildSelectorGO == null) { return; }

            buildSelector = buildSelectorGO.GetComponent<BuildSelector>();
            if (buildSelector == null) { return; }
            buildSelector.Toggle.isOn = !buildSelector.Toggle.isOn;
            // ToggleValue is set explicitly to match the flipped toggle, which activates or
            // deactivates the selector.
            buildSelector.ToggleValue = buildSelector.Toggle.isOn;
        }
    }
}
