/*
 * Shows a wall outline tile whose image is picked from a 4×4 texture atlas by which of its four
 * neighbours also hold outline walls. ResolveUvs tests the four neighbours, matches the result
 * against WALL_ENTRIES and takes that entry's UVs from the shared UV_MAP. A placed wall has its
 * neighbours re-evaluated next frame, and a recycled wall has them re-evaluated at once, so the
 * joins are updated on both sides.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using Game;

class WallOutlineItemView : TileItemView
{
    /// <summary>
    /// Maps an atlas cell index to four UVs in TileQuad vertex order; it is shared by all instances
    /// and built by PrepareUvMaps.
    /// </summary>
    private static Dictionary<int, Vector2[]> UV_MAP = new Dictionary<int, Vector2[]>();

    private struct WallLinkEntry
    {
        public readonly int wallIndex;
        public readonly bool up, down, left, right;

        public WallLinkEntry(int wallIndex, bool up, bool down, bool left, bool right)
        {
            this.wallIndex = wallIndex;

            this.up = up;
            this.down = down;
            this.left = left;
            this.right = right;
        }
    }

    /// <summary>
    /// Lists each of the 16 up/down/left/right combinations once and maps it to its atlas cell.
    /// </summary>
    private static readonly WallLinkEntry[] WALL_ENTRIES =
    {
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

    [SerializeField]
    private TileQuad tileQuad;

    private const string WALL_TEXTURE = "WallTexture";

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
    /// <summary>
    /// Atlas cell numbers follow index = row*4 + column, with rows counted from the bottom, so NONE
    /// (14) is row 3, column 2.
    /// </summary>
    private const int NONE = 14;
    private const int UP_DOWN_LEFT_RIGHT = 15;

    private Tile tile;

    public override void Awake()
    {
        base.Awake();

        Assertion.AssertNotNull(tileQuad);
    }

    private static void PrepareUvMaps()
    {
        UV_MAP.Clear();

        const float uvSize = 0.25f;

        for (int i = 0; i < 4; ++i)
        {
            for (int j = 0; j < 4; ++j)
            {
                // Column i and row j; for example, i=2 and j=1 give index 6 with corners
                // (0.5,0.25) and (0.75,0.5).
                int index = j * 4 + i;

                Vector2 bottomLeft = new Vector2(i * uvSize, j * uvSize);
                Vector2 upperRight = new Vector2((i + 1) * uvSize, (j + 1) * uvSize);

                Vector2[] uvMap = new Vector2[4];

                uvMap[0] = bottomLeft;
                uvMap[1] = new Vector2(upperRight.x, bottomLeft.y);
                uvMap[2] = new Vector2(bottomLeft.x, upperRight.y);
                uvMap[3] = upperRight;

                UV_MAP[index] = uvMap;
            }
        }
    }

    public override void Init(TileItem tileItem, string tileLayer)
    {
        base.Init(tileItem, tileLayer);

        // Builds the shared map on first use.
        if (UV_MAP.Count != 16)
        {
            PrepareUvMaps();
        }

        Game.TileGrid grid = TileUtils.ResolveTileGrid();

        // UVs can only be set after this, since the quad's mesh comes from CreateMesh.
        tileQuad.CreateMesh(grid.TileWorldWidth, grid.TileWorldHeight);

        tile = grid.GetTile(tileItem.Position);
        // Passing true makes neighbouring walls re-pick their pieces too, so they join to this new
        // wall.
        UpdateUvs(grid, true);

        string texturePath = tileItem.Data.GetProperty(WALL_TEXTURE);
        Assertion.AssertNotEmpty(texturePath);

        Texture2D texture = StreamingTexturePool.RequestTexture(texturePath);
        tileQuad.SetMaterial(MaterialPool.RequestMaterial(texture, "RequestMaterial"));
        
        transform.position = tile.Cell.CenterWorldPosition;

        // The check reads the item data's sorting layer name, but the value applied is the
        // tileLayer argument.
        if (!string.IsNullOrEmpty(tileItem.Data.SortingLayerName.Trim()))
        {
            tileQuad.SetSortingLayer(tileLayer);
        }
    }

    public void UpdateUvs(Game.TileGrid grid, bool updateNeighbors)
    {
        tileQuad.SetUvs(ResolveUvs(grid, updateNeighbors));
    }
    private Vector2[] ResolveUvs(Game.TileGrid grid, bool updateNeighbors)
    {
        // Grid y grows upward here: (0,1) is tested as up and (-1,0) as left.
        bool hasUp = HasWall(grid, 0, 1, updateNeighbors);
        bool hasDown = HasWall(grid, 0, -1, updateNeighbors);
        
        bool hasLeft = HasWall(grid, -1, 0, updateNeighbors);
        bool hasRight = HasWall(grid, 1, 0, updateNeighbors);

        for (int i = 0; i < WALL_ENTRIES.Length; ++i)
        {
            WallLinkEntry entry = WALL_ENTRIES[i];

            if (entry.up == hasUp && entry.down == hasDown && entry.left == hasLeft && entry.right == hasRight)
            {
                return UV_MAP[entry.wallIndex];
            }
        }

        return UV_MAP[NONE];
    }

    private bool HasWall(Game.TileGrid grid, int neighborX, int neighborY, bool updateNeighbors)
    {
        Tile neighbor = grid.GetTile(tile.Cell.x + neighborX, tile.Cell.y + neighborY);

        if (neighbor == null)
        {
            return false;
        }

        if (neighbor.Contains("Outline"))
        {
            TileItem item = neighbor.GetItem("Outline");

            WallOutlineItemView outline = item.View as WallOutlineItemView;

            // A neighbour whose outline item is shown by another view type does not count as a
            // wall.
            if (outline == null)
            {
                return false;
            }

            // The neighbour's own refresh passes false, which keeps two walls from scheduling each
            // other forever.
            if (updateNeighbors)
            {
                // Update neighbors next frame
                StartCoroutine(UpdateNeighborUvs(grid, item));
            }

            return true;
        }

        return false;
    }
    private IEnumerator UpdateNeighborUvs(Game.TileGrid grid, TileItem item)
    {
        // item.View is read only after this one-frame wait.
        yield return null;

        // We check if the asset has been unloaded
        // We don't want to perform any operations on nulls
        WallOutlineItemView view = item.View as WallOutlineItemView;

        if (view == null)
        {
            yield break;
        }

        view.UpdateUvs(grid, false);
    }

    public override void Recycle()
    {
        // Refreshes the four neighbours with updateNeighbors false before base.Recycle runs.
        UpdateNeighbors();

        base.Recycle();
    }

    private void UpdateNeighbors()
    {
        UpdateNeighborView(0, 1);
        UpdateNeighborView(0, -1);
        UpdateNeighborView(1, 0);
        UpdateNeighborView(-1, 0);
    }
    private void UpdateNeighborView(int neighborX, int neighborY)
    {
        WallOutlineItemView view = GetNeighborWall(neighborX, neighborY);

        if (view == null)
        {
            return;
        }

        view.UpdateUvs(tile.Grid, false);
    }
    
    private WallOutlineItemView GetNeighborWall(int neighborX, int neighborY)
    {
        Tile neighbor = tile.Grid.GetTile(tile.Cell.x + neighborX, tile.Cell.y + neighborY);

        if (neighbor == null)
        {
            return null;
        }

        // Unlike HasWall, this uses the tile's own grid and checks GetItem's null result instead
        // of calling Contains.
        TileItem item = neighbor.GetItem("Outline");

        if (item == null)
        {
            return null;
        }

        return item.View as WallOutlineItemView;
    }
}
