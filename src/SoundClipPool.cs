/*
 * Looks up sound clip entries by id in the inherited data pool and asserts that each lookup finds
 * one before its clip or volume is used.
 */
using Common;
using Common.Utils;
using UnityEngine;

namespace Game {
    public class SoundClipPool : DataClassPool<SoundClipEntry> {
        
        public AudioClip GetClip(string entryId) {
            return GetEntry(entryId).Clip;
        }

        public SoundClipEntry GetEntry(string entryId) {
            SoundClipEntry entry = Find(entryId);
            Assertion.AssertNotNull(entry);

            return entry;
        }
    }
}
