/*
 * Scales every listed MusicHandler's volume by the product of a master volume and a BGM-specific
 * volume. Both values arrive through game signals as a "Value" parameter cast to float. Each
 * change recomputes the product and pushes it to all handlers.
 */
using Common;
using Common.Signal;
using UnityEngine;

namespace Game {
    // Handles Background Music
    class BgmHandler : MonoBehaviour {
        [SerializeField]
        private MusicHandler[] bgmHandlers;

        [SerializeField]
        private float masterVolume = 1.0f;

        [SerializeField]
        private float localVolume = 1.0f;

        #region Unity functions

        /// <summary>
        /// Each listener added here has a matching RemoveListener in OnDestroy.
        /// </summary>
        private void Awake() {
            GameSignals.SET_BGM_VOLUME.AddListener(SetLocalVolume);
            GameSignals.SET_MASTER_VOLUME.AddListener(SetMasterVolume);
        }

        private void OnDestroy() {
            GameSignals.SET_BGM_VOLUME.RemoveListener(SetLocalVolume);
            GameSignals.SET_MASTER_VOLUME.RemoveListener(SetMasterVolume);
        }
        #endregion

        
        public float LocalVolume {
            get {
                return this.localVolume;
            }

            set {
                // Only stores the value; the handlers receive it when a signal listener calls
                // SetVolume.
                this.localVolume = value;
            }
        }

        #region Signal Listeners
        private void SetLocalVolume(ISignalParameters parameters) {
            LocalVolume = (float)parameters.GetParameter("Value");
            SetVolume();
        }

        private void SetMasterVolume(ISignalParameters parameters) {
            this.masterVolume = (float)parameters.GetParameter("Value");
            SetVolume();
        }
        #endregion

        private void SetVolume() {
            // For example, a master volume of 0.5 and a local volume of 0.8 give 0.4 for every
            // handler.
            float volume = masterVolume*localVolume;

            for (int i = 0; i < bgmHandlers.Length; ++i) {
                bgmHandlers[i].MainVolume = volume;
            }
        }
    }
}
