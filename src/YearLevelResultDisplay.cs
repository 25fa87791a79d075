/*
 * Serializable UI helper that shows pass and fail counts and the pass ratio as coloured percentage
 * text.
 */
using Common;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    [Serializable]
    class YearLevelResultDisplay
    {
        [SerializeField] private Text passLabel;
        [SerializeField] private Text failLabel;
        [SerializeField] RatioColoredText passPercentageLabel;

        public void UpdateDisplay(int passCount, int failCount)
        {
            passLabel.text = passCount.ToString();
            failLabel.text = failCount.ToString();

            int total = passCount + failCount;
            // A zero total gives 0 instead of dividing by zero; for example, 3 passes and 1 fail
            // give 0.75.
            float ratio = total > 0 ? passCount / (float)total : 0f;
            passPercentageLabel.UpdateDisplay(ratio.ToPercentText(), ratio);
        }
    }
}
