/*
 * Shows one requirement result as a colored line in the zone requirements list, and returns itself
 * to its SwarmItem pool through Recycle.
 */
using System;
using Common;
using UnityEngine.UI;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Display entry for the zone requirements context handler
    /// </summary>
    public class ZoneRequirementDisplayEntry : AcademiaComponent
    {

        [SerializeField]
        Text label;

        [SerializeField]
        Color passedColor = ColorUtils.GREEN;

        [SerializeField]
        Color failedColor = ColorUtils.RED;

        SwarmItem swarm;

        public ZoneRequirementDisplayEntry()
        {

        }

        void Awake()
        {
            swarm = GetComponent<SwarmItem>();
        }

        public void Init(ZoneRequirementCheckResult result)
        {
            label.color = result.Passed ? passedColor : failedColor;

            // The localized passed or failed word is uppercased and put first, so a failed result
            // with text "Bed" shows the translated Failed in capitals followed by " - Bed".
            string passedPrefix = result.Passed ? LocalizationCenter.GetTranslation("Passed").ToUpper() : LocalizationCenter.GetTranslation("Failed").ToUpper();
            label.text = passedPrefix + " - " + result.Text;
        }

        void OnPassedChanged(bool passed)
        {
        }

        public void Recycle()
        {
            swarm.Recycle();
        }

    }
}
