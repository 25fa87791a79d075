/*
 * Maps signals configured in the inspector to sound effects and plays each one through a
 * SoundEffectPlayer taken from the object pool. The effective volume is the entry's volume times
 * the local and master volumes, both set by signals. A near-zero result, or a clip the
 * PlayingSoundsManager still counts as playing, skips playback. The handler also answers the
 * GetSoundEffectsVolume query and lets a signal set the SchoolBell entry's volume.
 */
using Common;
using Common.Query;
using Common.Signal;
using UnityEngine;
using Common.Utils;

namespace Game {
    // Plays sound effects in response to registered signals in the inspector.
    // Uses an object pool to provide SoundEffectPlayer objects and a PlayingSoundsManager
    // to manage what clips are overlapping or played several times in the same frame.
    class SoundEffectHandler : MonoBehaviour {
        [SerializeField]
        private SoundClipPool soundPool;

        [SerializeField]
        private SignalMappedSoundEntry[] mappingEntries;

        [SerializeField]
        private PrefabManager objectPool;

        /// <summary>
        /// Fetched on the first bell volume signal, then reused.
        /// </summary>
        private SoundClipEntry schoolBellEntry;

        private PlayingSoundsManager playingSoundsManager = new PlayingSoundsManager();

        // The mapped signals' listeners, kept so OnDestroy can remove them.
        private Signal.SignalListener[] mappedListeners;


        private float localVolume = 1.0f;
        private float masterVolume = 1.0f;

        #region Unity functions
        private void Awake() {
            Assertion.AssertNotNull(objectPool);

            Assertion.Assert(mappingEntries.Length > 0);
            mappedListeners = new Signal.SignalListener[mappingEntries.Length];
            for (int i = 0; i < mappingEntries.Length; ++i) {
                var entry = mappingEntries[i];
                // entry is declared inside the loop, so each listener captures its own clip id.
                mappedListeners[i] = parameters => { Play(entry.SoundClipId); };
                GameSignals.GetSignal(entry.SignalName).AddListener(mappedListeners[i]);
            }

            GameSignals.SET_SOUNDS_VOLUME.AddListener(SetLocalVolume);
            GameSignals.SET_MASTER_VOLUME.AddListener(SetMasterVolume);
            GameSignals.SET_SCHOOL_BELL_VOLUME.AddListener(SetSchoolBellVolume);

            QuerySystem.RegisterResolver("GetSoundEffectsVolume", (IQueryRequest request) => {
                // Reports only the local volume, without the master scaling.
                return localVolume;
            });
        }

        private void OnDestroy() {
            for (int i = 0; i < mappedListeners.Length; ++i) {
                GameSignals.GetSignal(mappingEntries[i].SignalName).RemoveListener(mappedListeners[i]);
            }
            GameSignals.SET_SOUNDS_VOLUME.RemoveListener(SetLocalVolume);
            GameSignals.SET_MASTER_VOLUME.RemoveListener(SetMasterVolume);
            GameSignals.SET_SCHOOL_BELL_VOLUME.RemoveListener(SetSchoolBellVolume);

            QuerySystem.RemoveResolver("GetSoundEffectsVolume");
        }
        #endregion



        #region Signal Listeners
        private void SetLocalVolume(ISignalParameters parameters) {
            this.localVolume = (float)parameters.GetParameter("Value");
        }

        private void SetMasterVolume(ISignalParameters parameters) {
            this.masterVolume = (float)parameters.GetParameter("Value");
        }

        private void SetSchoolBellVolume(ISignalParameters parameters) {
            if (schoolBellEntry == null) {
                schoolBellEntry = soundPool.GetEntry("SchoolBell");
                Assertion.AssertNotNull(schoolBellEntry);
            }

            // Writes the signal's value onto the cached entry's Volume.
            schoolBellEntry.Volume = (float)parameters.GetParameter("Value");
        }
        #endregion


        private void Play(string entryId) {
            SoundClipEntry entry = soundPool.GetEntry(entryId);

            AudioClip clip = entry.Clip;
            // For example, an entry volume of 0.5 with local 0.8 and master 0.5 gives 0.2.
            float volume = entry.Volume * localVolume * masterVolume;

            // Silent sounds are neither played nor tracked.
            if (Comparison.TolerantEquals(volume, 0.0f)) {
                return;
            }

            // A clip still inside 90% of its length is not started again, so repeats in the same
            // frame collapse into one.
            if (playingSoundsManager.IsPlaying(clip)) {
                return;
            }

            // Get SoundEffectPlayer from object pool.
            GameObject root = objectPool.Request("SoundEffectPlayer");
            SoundEffectPlayer player = root.GetComponent<SoundEffectPlayer>();
            player.Volume = volume;
            player.Play(clip);

            // Tracked after it starts, so later requests for this clip are skipped until its timer
            // elapses.
            playingSoundsManager.Add(clip);
        }

        #region Unity functions
        private void Update() {
            // Advances the timers each frame so that clips become playable again.
            playingSoundsManager.Update();
        }
        #endregion
    }
}
