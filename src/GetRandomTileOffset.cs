/*
 * GOAP action producing a random position offset within a tile. Unity's float Random.Range
 * includes both ends.
 */
using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
    [Group("Game.Common")]
    public class GetRandomTileOffset : GoapAtomAction
    {
        public GetRandomTileOffset()
        {
        }

        [EditorHint("Selection")]
        public Common.NamedVector3 result {
            get;
            set;
        }

        public override GoapResult Start(GoapAgent agent)
        {
            // Only x and y are randomized. z keeps the starting vector's value.
            Vector3 resultValue = VectorUtils.ZERO;

            resultValue.x = UnityEngine.Random.Range(-0.45f, 0.45f);
            resultValue.y = UnityEngine.Random.Range(0f, 0.75f);
            
            result.Value = resultValue;
            
            return GoapResult.SUCCESS;
        }
    }
}
