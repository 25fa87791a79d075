using UnityEngine;

namespace Game
{
    /// <summary>
    /// Debug component for GoToTargetTile: the tile its agent should walk to, set in the
    /// inspector.
    /// </summary>
    public class PathfinderTester : MonoBehaviour
    {
        [SerializeField] private int targetX;
        [SerializeField] private int targetY;

        public Tile TargetTile
        {
            get { return TileUtils.ResolveTile(targetX, targetY); }
        }

        public bool IsInTargetTile()
        {
            return TileUtils.ResolveTile(transform.position) == TargetTile;
        }
    }
}
