using UnityEngine;
using Common;
using Common.Serialization;
using Common.Utils;

namespace Lod2d
{
    /// <summary>
    /// Performs a deactivation on list of game objects based on LOD2d rules.   
    /// </summary>
    public class DeactivateLod2dProcessor : Lod2dProcessor
    {
        /// <summary>
        /// Must hold no null entries; the loops below do not check for them.
        /// </summary>
        [SerializeField] private GameObject[] objects;

        /// <summary>
        /// Applies the processor by deactivation.
        /// </summary>
        public override void Apply()
        {
            // Runs on every manager pass while zoomed out, not only when the threshold is crossed.
            for (int i = 0; i < this.objects.Length; i++)
            {
                this.objects[i].Deactivate();
            }
        }

        /// <summary>
        /// Reverts the processor by activation.
        /// </summary>
        public override void Revert()
        {
            for (int i = 0; i < this.objects.Length; i++)
            {
                this.objects[i].Activate();
            }
        }
    }
}
