/*
 * Plays one background clip at a time from a SoundClipLibrary built from the inspector entries,
 * and switches clips when a mapped signal fires. A small FSM orders each change. Idle receives
 * Change; FadeOutVolume tweens a control volume from 1 to 0 over fadeDuration; SetClip swaps and
 * restarts the clip at full control volume, then returns to Idle. The source volume is always
 * MainVolume times the control volume, so the BgmHandler setting and the fade combine. Update
 * advances the FSM every frame.
 */
using Common.Fsm;
using Common.Signal;
using UnityEngine;

namespace Game {
    // Handles changing of music with an FSM
    class MusicHandler : MonoBehaviour {
        [SerializeField]
        private SoundClipEntry[] entries;

        [SerializeField]
        private SignalMappedSoundEntry[] mappingEntries;

        [SerializeField]
        private AudioSource musicSource;

        private SoundClipLibrary library;
        private AudioClip currentClip;

        // The mapped signals' listeners, kept so OnDestroy can remove them.
        private Signal.SignalListener[] mappedListeners;

        #region FSM
        private Fsm fsm;

        private const string IDLE = "Idle";
        private const string CHANGE = "Change";
        private const string FINISHED = "Finished";

        /// <summary>
        /// Kept so that ChangeMusic can check the FSM is idle.
        /// </summary>
        private FsmState idle;
        #endregion

        [SerializeField]
        private float fadeDuration = 0.5f;

        private float mainVolume = 1.0f; // controlled by BgmHandler. 
        private float controlVolume = 1.0f; // used internally for fading in/out.

        #region Unity functions
        private void Awake() {
            Assertion.Assert(entries.Length > 0);
            Assertion.AssertNotNull(musicSource);

            library = new SoundClipLibrary(entries);

            PrepareFsm();

            Assertion.Assert(mappingEntries.Length > 0);
            mappedListeners = new Signal.SignalListener[mappingEntries.Length];
            for (int i = 0; i < mappingEntries.Length; ++i) {
                var entry = mappingEntries[i];
                // entry is declared inside the loop, so each listener captures its own entry and
                // plays its own clip id.
                mappedListeners[i] = parameters => { ChangeMusic(entry.SoundClipId); };
                GameSignals.GetSignal(entry.SignalName).AddListener(mappedListeners[i]);
            }
        }

        private void OnDestroy() {
            for (int i = 0; i < mappedListeners.Length; ++i) {
                // Relies on mappedListeners and mappingEntries sharing the indices assigned in
                // Awake.
                GameSignals.GetSignal(mappingEntries[i].SignalName).RemoveListener(mappedListeners[i]);
            }
        }
        #endregion

        private void PrepareFsm() {
            fsm = new Fsm(gameObject.name + ".MusicHandler");
            idle = fsm.AddState(IDLE);
            FsmState fadeOut = fsm.AddState("FadeOutVolume");
            FsmState setClip = fsm.AddState("SetClip");

            fadeOut.AddAction(new FsmDelegateAction(fadeOut, 
                                                     owner => { 
                                                         // Each tweened value between 1.0 and 0.0 becomes the
                                                         // control volume and is applied at once. With
                                                         // MainVolume 0.8, a tween value of 0.5 gives 0.4.
                                                         LeanTween.value(gameObject, tweenValue => { 
                                                             controlVolume = tweenValue;
                                                             SetVolume();
                                                         }, 1.0f, 0.0f, fadeDuration).setOnComplete(()=> {
                                                             // FINISHED is sent only when the fade completes,
                                                             // which moves the FSM to SetClip.
                                                             owner.SendEvent(FINISHED);
                                                         });
                                                     }));

            setClip.AddAction(new FsmDelegateAction(setClip,
                                                         owner => {
                                                             musicSource.Stop();

                                                             Assertion.AssertNotNull(currentClip);

                                                             musicSource.clip = currentClip;

                                                             // Restores the full control volume, so the new clip
                                                             // starts at MainVolume with no fade-in.
                                                             controlVolume = 1.0f;
                                                             SetVolume();
                                                             musicSource.Play();

                                                             // Returns to Idle within the same action.
                                                             owner.SendEvent(FINISHED);
                                                         }));

            idle.AddTransition(CHANGE, fadeOut);
            fadeOut.AddTransition(FINISHED, setClip);
            setClip.AddTransition(FINISHED, idle);

            fsm.Start(IDLE);

        }

        private void Update() {
            fsm.Update();
        }

        private void SetVolume() {
            float volume = MainVolume * controlVolume;
            musicSource.volume = volume;
        }

        public float MainVolume {
            get {
                return mainVolume;
            }

            set {
                mainVolume = value;
                SetVolume();
            }
        }

        private void ChangeMusic(string newClipEntryId) {
            // Precondition: the FSM must be idle. A change that arrives during a fade or a swap
            // fails this assertion.
            Assertion.Assert(fsm.GetCurrentState() == idle);

            AudioClip clip = library.GetClip(newClipEntryId);

            // Asking for the clip that is already current does nothing, so no fade happens.
            if (clip == currentClip) {
                return;
            }

            // Set before the event is sent, so the SetClip state reads the new clip.
            currentClip = clip;
            Assertion.AssertNotNull(currentClip);

            fsm.SendEvent(CHANGE);
        }

    }
}
