/*
 * Draws a wall tile as a quad whose UVs pick one of sixteen cells in a 4×4 wall texture, chosen by
 * which of the four side neighbours also hold a wall view. Init builds the shared UV table on
 * first use, sizes and places the quad, and computes its UVs. While doing so it schedules each
 * neighbouring wall to recompute its own UVs one frame later; Recycle refreshes neighbours
 * immediately. Neighbour refreshes pass updateNeighbors as false, so they never cascade further.
 */
using System.Collections;
using System.Collections.Generic;
using Common.Utils;
using UnityEngine;

namespace Game {
    class WallTileItemView : TileItemView {
        /// <summary>
        /// Assigned in the inspector; Awake asserts it is set because mesh, UV, material and
        /// sorting-layer calls all go through it.
        /// </summary>
        [SerializeField]
        private TileQuad tileQuad;
        private const string WALL_TEXTURE = "WallTexture";
        /// <summary>
        /// Each constant is both a neighbour combination and an atlas cell index, where index = y *
        /// 4 + x; for example UP_LEFT = 4 is column 0, row 1, and NONE = 14 is column 2, row 3.
        /// </summary>
        private const int UP = 0;
        private const int DOWN = 1;
        private const int LEFT = 2;
        private const int RIGHT = 3;
        private const int UP_LEFT = 4;
        private const int UP_RIGHT = 5;
        private const int DOWN_LEFT = 6;
        private const int DOWN_RIGHT = 7;
        private const int UP_DOWN = 8;
        private const int LEFT_RIGHT = 9;
        private const int DOWN_LEFT_RIGHT = 10;
        private const int UP_DOWN_LEFT = 11;
        private const int UP_DOWN_RIGHT = 12;
        private const int UP_LEFT_RIGHT = 13;
        private const int NONE = 14;
        private const int UP_DOWN_LEFT_RIGHT = 15;
        /// <summary>
        /// Static and shared by every wall view, filled by PrepareUvMaps with the four UV corners
        /// of each atlas cell, keyed by cell index.
        /// </summary>
        private static Dictionary<int, Vector2[]> UV_MAP = new Dictionary<int, Vector2[]>();
        /// <summary>
        /// The sixteen entries cover every combination of the up, down, left and right flags
        /// exactly once.
        /// </summary>
        private static readonly WallLinkEntry[] WALL_ENTRIES = {
            new WallLinkEntry(UP, true, false, false, false),
            new WallLinkEntry(DOWN, false, true, false, false),
            new WallLinkEntry(LEFT, false, false, true, false),
            new WallLinkEntry(RIGHT, false, false, false, true),
            new WallLinkEntry(UP_LEFT, true, false, true, false),
            new WallLinkEntry(UP_RIGHT, true, false, false, true),
            new WallLinkEntry(DOWN_LEFT, false, true, true, false),
            new WallLinkEntry(DOWN_RIGHT, false, true, false, true),
            new WallLinkEntry(UP_DOWN, true, true, false, false),
            new WallLinkEntry(LEFT_RIGHT, false, false, true, true),
            new WallLinkEntry(DOWN_LEFT_RIGHT, false, true, true, true),
            new WallLinkEntry(UP_DOWN_LEFT, true, true, true, false),
            new WallLinkEntry(UP_DOWN_RIGHT, true, true, false, true),
            new WallLinkEntry(UP_LEFT_RIGHT, true, false, true, true),
            new WallLinkEntry(NONE, false, false, false, false),
            new WallLinkEntry(UP_DOWN_LEFT_RIGHT, true, true, true, true)
        };
        /// <summary>
        /// Tile under this wall, captured in Init; all neighbour lookups are offsets from its cell.
        /// </summary>
        private Tile tile;
        public WallTileItemView() {
        }
        /**============================================================================================================*/
        public override void Awake() {
            base.Awake();
            Assertion.AssertNotNull(tileQuad);
        }
        /**============================================================================================================*/
        private static void PrepareUvMaps() {
            UV_MAP.Clear();
            var length = 0.25f;
            for(var x = 0; x < 4; x++) {
                for(var y = 0; y < 4; y++) {
                    var index = y * 4 + x;
                    var uv1 = new Vector2(x * length, y * length);
                    var uv2 = new Vector2((x + 1) * length, (y + 1) * length);
                    // Corners are stored as (min, min), (max, min), (min, max), (max, max); for x
                    // = 1, y = 2 the key is 9 (LEFT_RIGHT), spanning (0.25, 0.5) to (0.5, 0.75).
                    UV_MAP[index] = new[] { uv1, new Vector2(uv2.x, uv1.y), new Vector2(uv1.x, uv2.y), uv2 };
                }
            }
        }
        /**============================================================================================================*/
        public override void Init(TileItem tileItem, string tileLayer) {
            base.Init(tileItem, tileLayer);
            // The build loop always yields 16 keys, so any other count means the table has not
            // been built yet.
            if(UV_MAP.Count != 16) {
                PrepareUvMaps();
            }
            var grid = TileUtils.ResolveTileGrid();
            tileQuad.CreateMesh(grid.TileWorldWidth, grid.TileWorldHeight);
            // The tile must be set before UpdateUvs, since neighbour checks offset from its cell.
            tile = grid.GetTile(tileItem.Position);
            // Passing true makes each neighbouring wall found here recompute its own UVs a frame
            // later, so it links to this new wall.
            UpdateUvs(grid, true);
            var wallTexture = tileItem.Data.GetProperty(WALL_TEXTURE);
            Assertion.AssertNotEmpty(wallTexture);
            var texture = StreamingTexturePool.RequestTexture(wallTexture);
            tileQuad.SetMaterial(MaterialPool.RequestMaterial(texture, "RequestMaterial"));
            var position = tile.Cell.CenterWorldPosition;
            transform.position = position;
            // When the item data names a non-blank sorting layer, the quad's sorting layer is set
            // to the tileLayer argument.
            if(!string.IsNullOrEmpty(tileItem.Data.SortingLayerName.Trim())) {
                tileQuad.SetSortingLayer(tileLayer);
            }
            var mesh = tileQuad.GetComponent<MeshFilter>().mesh;
        }
        /**============================================================================================================*/
        public void UpdateUvs(TileGrid grid, bool updateNeighbors) {
            tileQuad.SetUvs(ResolveUvs(grid, updateNeighbors));
        }
        /**============================================================================================================*/
        private Vector2[] ResolveUvs(TileGrid grid, bool updateNeighbors) {
            var hasUp = HasWall(grid, 0, 1, updateNeighbors);
            var hasDown = HasWall(grid, 0, -1, updateNeighbors);
            var hasLeft = HasWall(grid, -1, 0, updateNeighbors);
            var hasRight = HasWall(grid, 1, 0, updateNeighbors);
            for(var index = 0; index < WALL_ENTRIES.Length; index++) {
                var entry = WALL_ENTRIES[index];
                // The first entry whose four flags all match wins; with walls above and to the
                // right only, UP_RIGHT = 5 is chosen, which is atlas column 1, row 1.
                if(entry.up == hasUp && entry.down == hasDown && entry.left == hasLeft && entry.right == hasRight) {
                    return UV_MAP[entry.wallIndex];
                }
            }
            // Since the entries cover all sixteen combinations, this fallback is not reached with
            // the current table.
            return UV_MAP[NONE];
        }
        /**============================================================================================================*/
        private bool HasWall(
            TileGrid grid,
            int neighborX,
            int neighborY,
            bool updateNeighbors) {
            var neighborTile = grid.GetTile(tile.Cell.x + neighborX, tile.Cell.y + neighborY);
            if(neighborTile == null) {
                return false;
            }
            var structure = neighborTile.GetItem("Structures");
            // A neighbour outside the grid counts as no wall; when a Structures item exists, its
            // view alone decides and the Objects layer is not looked at.
            if(structure != null) {
                return HasWall(grid, updateNeighbors, structure);
            }
            var wall = neighborTile.GetItem("Objects");
            if(wall != null) {
                return HasWall(grid, updateNeighbors, wall);
            }
            return false;
        }
        /**============================================================================================================*/
        private bool HasWall(
            TileGrid grid,
            bool updateNeighbors,
            TileItem item) {
            var otherView = item.View as WallTileItemView;
            if(otherView == null) {
                return false;
            }
            if(updateNeighbors) {
                StartCoroutine(UpdateNeighborUvs(grid, item));
            }
            return true;
        }
        /**============================================================================================================*/
        private IEnumerator UpdateNeighborUvs(TileGrid grid, TileItem item) {
            // Waits one frame before refreshing the neighbour. The view is cast again because the
            // item's view may have changed meanwhile. Passing false stops the neighbour from
            // scheduling updates back, which would bounce between the two walls.
            yield return null;
            var view = item.View as WallTileItemView;
            if(view != null) {
                view.UpdateUvs(grid, false);
            }
        }
        /**============================================================================================================*/
        public override void Recycle() {
            // Neighbours are refreshed before base.Recycle, while this view's tile reference from
            // Init is still held.
            UpdateNeighbors();
            base.Recycle();
        }
        /**============================================================================================================*/
        private void UpdateNeighbors() {
            UpdateNeighborView(0, 1);
            UpdateNeighborView(0, -1);
            UpdateNeighborView(1, 0);
            UpdateNeighborView(-1, 0);
        }
        /**============================================================================================================*/
        private void UpdateNeighborView(int neighborX, int neighborY) {
            var view = GetNeighborWall(neighborX, neighborY);
            if(view == null) {
                return;
            }
            view.UpdateUvs(tile.Grid, false);
        }
        /**============================================================================================================*/
        private WallTileItemView GetNeighborWall(int neighborX, int neighborY) {
            // Looks up the neighbour the same way as HasWall, Structures before Objects, returning
            // null when the found item is not drawn by a wall view.
            var tile = this.tile.Grid.GetTile(this.tile.Cell.x + neighborX, this.tile.Cell.y + neighborY);
            if(tile == null) {
                return null;
            }
            var structure = tile.GetItem("Structures");
            if(structure != null) {
                return structure.View as WallTileItemView;
            }
            var item = tile.GetItem("Objects");
            if(item != null) {
                return item.View as WallTileItemView;
            }
            return null;
        }
        /**============================================================================================================*/
        private struct WallLinkEntry {
            /// <summary>
            /// Key into UV_MAP for the atlas cell used when a wall's four neighbour flags match
            /// this entry.
            /// </summary>
            public readonly int wallIndex;
            public readonly bool up;
            public readonly bool down;
            public readonly bool left;
            public readonly bool right;

            public WallLinkEntry(
                int wallIndex,
                bool up,
                bool down,
                bool left,
                bool right) {
                this.wallIndex = wallIndex;
                this.up = up;
                this.down = down;
                this.left = left;
                this.right = right;
            }
        }

    }
}
