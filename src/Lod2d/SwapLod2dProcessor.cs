using UnityEngine;
using Common;
using Common.Serialization;
using Common.Utils;

namespace Lod2d
{
    /// <summary>
    /// Performs a swap on list of game objects based on LOD2d rules.   
    /// </summary>
    class SwapLod2dProcessor : Lod2dProcessor
    {
        [SerializeField] private Renderer[] defaultRenderers;
        [SerializeField] private Renderer[] swapRenderers;

        /// <summary>
        /// Applies the processor by swapping default to swap.
        /// </summary>
        public override void Apply()
        {
            // Defaults are disabled before swaps are enabled, so a renderer in both lists ends
            // enabled after Apply.
            for (int i = 0; i < this.defaultRenderers.Length; i++)
            {
                this.defaultRenderers[i].enabled = false;
            }

            for (int i = 0; i < this.swapRenderers.Length; i++)
            {
                this.swapRenderers[i].enabled = true;
            }
        }

        /// <summary>
        /// Reverts the processor by swapping swap to default.
        /// </summary>
        public override void Revert()
        {
            // Swaps are disabled last here, so a renderer in both lists ends disabled after
            // Revert.
            for (int i = 0; i < this.defaultRenderers.Length; i++)
            {
                this.defaultRenderers[i].enabled = true;
            }

            for (int i = 0; i < this.swapRenderers.Length; i++)
            {
                this.swapRenderers[i].enabled = false;
            }
        }
    }
}
