/*
 * Designer-editable asset holding animation option records per clip id, with a lazily built map
 * used for lookup by clip id.
 */
using Common;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    [CreateAssetMenu(menuName = "Game/AnimationOptionsDataPool")]
    public class AnimationOptionsDataPool : ScriptableObject
    {
        [SerializeField]
        private List<AnimationOptionsData> optionsList = new List<AnimationOptionsData>();

        /// <summary>
        /// The map is filled from optionsList only while it is empty. If two records share a
        /// ClipId, the later one is kept.
        /// </summary>
        private Dictionary<string, AnimationOptionsData> optionsMap = new Dictionary<string, AnimationOptionsData>();

        public AnimationOptionsDataPool()
        {

        }

        private void PopulateMap()
        {
            for (int i = 0; i < optionsList.Count; i++) {
                optionsMap[optionsList[i].ClipId] = optionsList[i];
            }
        }

        public AnimationOptionsData Get(string clipId)
        {
            if (optionsMap.Count == 0) {
                PopulateMap();
            }

            return optionsMap.Find(clipId);
        }

        public AnimationOptionsData Add(string clipId)
        {
            // Calling Get first also fills the map from the list. Without that, adding to an empty
            // map would stop the later lazy fill and hide the existing records.
            Assertion.Assert(Get(clipId) == null);

            var data = new AnimationOptionsData(clipId);
            optionsList.Add(data);
            optionsMap[clipId] = data;

            return data;
        }
    }
}
