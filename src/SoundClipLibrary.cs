/*
 * Indexes sound clip entries by Id so clips can be looked up by that id. MusicHandler builds one
 * from its inspector entries.
 */
using Common;
using UnityEngine;

namespace Game {
    // Provides access to a map of sound data encapsulated within SoundClipEntry
    class SoundClipLibrary {
        private ListDictionary<string, SoundClipEntry> entriesMap = new ListDictionary<string, SoundClipEntry>();

        public SoundClipLibrary(SoundClipEntry[] entries) {
            // Requires at least one entry.
            Assertion.Assert(entries.Length > 0);

            for (int i = 0; i < entries.Length; ++i) {
                var entry = entries[i];
                entriesMap.Add(entry.Id, entry);
            }
        }

        public AudioClip GetClip(string entryId) {
            return entriesMap.GetWithKey(entryId).Clip;
        }
    }

}
