/*
 * Narrows the base object goal test to tiles whose Dirt item has no assigned cleaner and a value
 * of at least DIRT_LEVEL1 (26). A tile without a Dirt item is never a goal.
 */
using Common;
using Common.Math;
using UnityEngine;

namespace Game
{
    internal class DirtyFloorGoalIdentifier : ObjectGoalIdentifier
    {
        public DirtyFloorGoalIdentifier(string[] objectsList, string layer) : base(objectsList, layer)
        {
            
        }

        public override bool IsGoal(Tile tile)
        {
            bool isBasicGoal = base.IsGoal(tile);
            if (!isBasicGoal) return false;

            TileItem dirtItem = tile.GetItem("Dirt");
            if (dirtItem == null) return false;

            Assertion.AssertNotNull(dirtItem.ObjectData);
            DirtData dirtData = dirtItem.ObjectData.GetComponent<DirtData>();
            return !dirtData.HasCleaner && dirtData.DirtValue >= DirtData.DIRT_LEVEL1;
        }
    }
}
