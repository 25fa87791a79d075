/*
 * Contract for a ranked scoring factor that computes utilities for a subject and an Option.
 */
using UnityEngine;

namespace UtilityBrain
{
    public interface IConsideration
    {
        int Rank { get; }
        float Bonus { get; }
        float Multiplier { get; }

        void ComputeUtilities(GameObject subject, Option option);
    }
} // namespace UtilityBrain
