using System;

namespace JalnoRix.Test {
    /// <summary>
    /// Column (x) and row (y) of a {@link TestTile}.
    /// </summary>
    [Serializable]
    public class TilePosition {

        public int x;
        public int y;


        public TilePosition() {
        }


        public TilePosition(int x, int y) {
            this.x = x;
            this.y = y;
        }
    }
}
