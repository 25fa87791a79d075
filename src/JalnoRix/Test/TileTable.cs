/*
 * Stores TestTiles in a fixed width-by-height grid backed by one flat array. Each cell may be set
 * only once and must be filled before it is read.
 */
namespace JalnoRix.Test {
    /// <summary>
    /// Table structure for {@link TestTile}s.
    /// </summary>
    public class TileTable {

        private int width;
        private int height;
        private TestTile[] tiles;


        public TileTable(int width, int height) {
            this.width = width;
            this.height = height;
            tiles = new TestTile[width * height];
        }


        public void Set(TestTile tile, int x, int y) {
            var index = ComputeLinearIndex(x, y);
            Assertion.Assert(tiles[index] == null, "Tile at the specified position should be empty.");
            tiles[index] = tile;
        }


        public TestTile Get(int x, int y) {
            var index = ComputeLinearIndex(x, y);
            Assertion.AssertNotNull(tiles[index]);
            return tiles[index];
        }


        private int ComputeLinearIndex(int x, int y) {
            // Row-major layout: with width 5, cell (2, 3) maps to 3 * 5 + 2 = 17.
            return y * width + x;
        }
    }
}
