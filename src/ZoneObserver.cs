/*
 * Callback contract for zone changes: added positions, merges and recalculated label bounds.
 */
using Common;
using Common.Math;

namespace Game
{
    public interface ZoneObserver
    {
        void OnPositionAdded(IntVector2 position);
        void OnZoneMerged();
        void OnLabelBoundsRecalculated(IntAabb2 labelBounds);
    }
} // namespace Game
