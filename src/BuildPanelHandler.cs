using UnityEngine;
using UnityEngine.UI;
using Common;
using Common.Signal;

namespace Game {
    // Handles the panel toggle group used to show only one build selector at a time.
    class BuildPanelHandler : MonoBehaviour {
        
        [SerializeField]
        private ToggleGroup toggleGroup;

        #region Unity functions
        private void Start() {
            GameSignals.CLOSE_ALL_PANELS.AddListener(OnCloseAllPanels);
        }

        private void OnDestroy() {
            GameSignals.CLOSE_ALL_PANELS.RemoveListener(OnCloseAllPanels);
        }
        #endregion

        #region Signal Listeners
        /// <summary>
        /// Turning every toggle off also lets any active selector deactivate through its toggle
        /// handler.
        /// </summary>
        private void OnCloseAllPanels(ISignalParameters parameters) {
            toggleGroup.SetAllTogglesOff();
        }
        #endregion
    }

}
