/*
 * Serializable per-clip record of animation options, holding one orientation entry for each of
 * down, up, left and right, created in that order by the constructor. Lookups go through a
 * dictionary keyed by ObjectOrientation. That dictionary is not serialized, so it is rebuilt from
 * the serialized list the first time it is found null or empty.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Game
{
    [Serializable]
    public class AnimationOptionsData
    {
        [SerializeField]
        private string clipId;

        [SerializeField]
        private List<AnimationOptionsOrientationData> orientationEntries = new List<AnimationOptionsOrientationData>();

        /// <summary>
        /// Lookup cache derived from orientationEntries. If two entries name the same orientation,
        /// the later one wins.
        /// </summary>
        private Dictionary<ObjectOrientation, AnimationOptionsOrientationData> entriesMap =
            new Dictionary<ObjectOrientation, AnimationOptionsOrientationData>();

        public AnimationOptionsData(string clipId)
        {
            this.clipId = clipId;

            orientationEntries.Add(new AnimationOptionsOrientationData(ObjectOrientation.DOWN.TextId));
            orientationEntries.Add(new AnimationOptionsOrientationData(ObjectOrientation.UP.TextId));
            orientationEntries.Add(new AnimationOptionsOrientationData(ObjectOrientation.LEFT.TextId));
            orientationEntries.Add(new AnimationOptionsOrientationData(ObjectOrientation.RIGHT.TextId));
        }

        private void PopulateEntries()
        {
            this.entriesMap = new Dictionary<ObjectOrientation, AnimationOptionsOrientationData>();

            for (int i = 0; i < orientationEntries.Count; i++) {
                // The stored text id is turned back into an ObjectOrientation so it can be used as
                // the dictionary key.
                var orientation = ObjectOrientation.Convert(orientationEntries[i].Orientation);

                this.entriesMap[orientation] = orientationEntries[i];
            }
        }

        public AnimationOptionsOrientationData GetOrientationData(ObjectOrientation orientation)
        {
            // The null case covers instances restored by serialization. In those, this field may
            // not have been set up.
            if (this.entriesMap == null || this.entriesMap.Count == 0) {
                PopulateEntries();
            }

            // The dictionary indexer throws KeyNotFoundException if no entry exists for the
            // orientation.
            return entriesMap[orientation];
        }

        public string ClipId {
            get {
                return this.clipId;
            }
        }
    }
}
