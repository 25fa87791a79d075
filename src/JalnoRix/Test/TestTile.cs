using JalnoRix.AStar;
using UnityEngine;

namespace JalnoRix.Test {
    /// <summary>
    /// Tile component of the A* test scene: its node in the graph, its place in the grid and
    /// whether it can be entered.
    /// </summary>
    public class TestTile : MonoBehaviour {

        private NodeHandle<TestTile> handle;
        private TilePosition tilePosition;
        private bool reachable = true;


        public void Init(NodeHandle<TestTile> handle, TilePosition tilePosition) {
            this.handle = handle;
            this.tilePosition = tilePosition;
        }


        public NodeHandle<TestTile> Handle {
            get { return handle; }
        }


        public TilePosition TilePosition {
            get { return tilePosition; }
        }


        public bool Reachable() {
            return reachable;
        }


        public void SetReachable(bool reachable) {
            this.reachable = reachable;
        }
    }
}
