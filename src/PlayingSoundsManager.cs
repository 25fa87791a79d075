/*
 * Tracks which audio clips count as playing, each for 90% of its length, so callers can skip
 * repeats. Add stores a pooled entry keyed by its clip. Update advances every entry's timer; once
 * a timer elapses, the entry goes back to the shared pool and its key is removed.
 */
using System.Collections.Generic;
using Common;
using Common.Utils;
using UnityEngine;

namespace Game {
    // Manages disparate types of sounds in order to play identical sounds only once, as well as removes old sound clips to avoid playing.
    // older clips on top of newer ones.
    class PlayingSoundsManager {
        /// <summary>
        /// Static, so every manager shares the recycled entries.
        /// </summary>
        private static Pool<PlayingSoundEntry> ENTRY_POOL = new Pool<PlayingSoundEntry>();

        private class PlayingSoundEntry {
            private AudioClip clip;
            private CountdownTimer playbackTime = new CountdownTimer(1, "UiTimeline");

            public void Init(AudioClip clip) {
                this.clip = clip;

                // Counts down 90% of the clip's length, so a 2.0 s clip gives 1.8 s.
                playbackTime.Reset(clip.length - (clip.length*0.1f));
            }

            public void Update() {
                playbackTime.Update();
            }

            public string Name {
                get {
                    return clip.name;
                }
            }

            public bool Done {
                get {
                    return playbackTime.HasElapsed();
                }
            }
            
        }

        
        private Dictionary<AudioClip, PlayingSoundEntry> playingSounds = new Dictionary<AudioClip, PlayingSoundEntry>();
        private SimpleList<AudioClip> removalList = new SimpleList<AudioClip>();

        public void Add(AudioClip clip) {
            // Callers must check IsPlaying first, because each clip can be tracked only once.
            Assertion.Assert(!IsPlaying(clip));

            PlayingSoundEntry entry = ENTRY_POOL.Request();
            entry.Init(clip);
            playingSounds[clip] = entry;
        }

        public bool IsPlaying(AudioClip clip) {
            return playingSounds.ContainsKey(clip);
        }

        public void Update() {
            foreach(KeyValuePair<AudioClip, PlayingSoundEntry> pair in playingSounds) {
                pair.Value.Update();

                if (pair.Value.Done) {
                    // Removal waits for a second pass because a dictionary cannot change while it
                    // is being enumerated.
                    removalList.Add(pair.Key);
                }
            }

            for(int i = 0; i < removalList.Count; ++i) {
                ENTRY_POOL.Recycle(playingSounds[removalList[i]]);
                playingSounds.Remove(removalList[i]);
            }

            removalList.Clear();
        }

    }
}
