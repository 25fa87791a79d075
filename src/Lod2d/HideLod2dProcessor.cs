using UnityEngine;
using Common;
using Common.Serialization;
using Common.Utils;

namespace Lod2d
{
    /// <summary>
    /// Performs a hide on list of renderers based on LOD2d rules.   
    /// </summary>
    class HideLod2dProcessor : Lod2dProcessor
    {
        /// <summary>
        /// Only the renderers are toggled, so their objects and scripts keep running while hidden.
        /// </summary>
        [SerializeField] private Renderer[] renderers;

        /// <summary>
        /// Applies the processor by hiding.
        /// </summary>
        public override void Apply()
        {
            // Repeated on each pass while zoomed out; setting enabled again changes nothing.
            for (int i = 0; i < this.renderers.Length; i++)
            {
                this.renderers[i].enabled = false;
            }
        }

        /// <summary>
        /// Reverts the processor by showing.
        /// </summary>
        public override void Revert()
        {
            for (int i = 0; i < this.renderers.Length; i++)
            {
                this.renderers[i].enabled = true;
            }
        }
    }
}
