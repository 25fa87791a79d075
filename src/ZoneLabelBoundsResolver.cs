/*
 * Computes a label rectangle for a zone on the tile grid as a coroutine. It first scans the rows
 * inside the zone's bounds for the one holding the most tiles of this zone. It then rebuilds the
 * zone's label bounds around that row's zone tiles. Finally it grows them downward and then upward
 * while the next row qualifies. The steps yield between rows, so the caller must keep driving the
 * enumerator returned by Recalculate.
 */
using System.Collections;
using Common;
using Common.Math;

namespace Game
{
public class ZoneLabelBoundsResolver
{
    private readonly Zone zone;

    /// <summary>
    /// A candidate row may hold at most this many tiles of other zones, while a single null tile
    /// rejects it outright.
    /// </summary>
    private const int MAX_NON_ZONE_COUNT_FOR_VERTICAL_EXPANSION = 1;

    public ZoneLabelBoundsResolver(Zone zone)
    {
        this.zone = zone;
    }

    public IEnumerator Recalculate()
    {
        TileGrid grid = TileUtils.ResolveTileGrid();

        // The order matters because both expansions start from the label bounds that this step
        // rebuilds.
        yield return ResolveWidestRow(grid);
        yield return ExpandBottom(grid);
        yield return ExpandTop(grid);
    }

    private IEnumerator ResolveWidestRow(TileGrid grid)
    {
        IntVector2 min = zone.MinimumBounds;
        IntVector2 max = zone.MaximumBounds;

        int yWidest = -1;
        int widestTileCount = 0;

        for (int y = min.y; y <= max.y; ++y)
        {
            int tileCount = 0;

            for (int x = min.x; x <= max.x; ++x)
            {
                Tile tile = grid.GetTile(x, y);
                if (tile == null) continue;
                if (tile.Zone == zone) tileCount++;
            }

            // The strict comparison keeps the lowest y on ties, and if no row has a zone tile,
            // yWidest stays -1 and is passed on unchanged.
            if (tileCount > widestTileCount)
            {
                widestTileCount = tileCount;
                yWidest = y;
            }

            yield return null;
        }

        RemakeLabelBounds(grid, yWidest);
    }

    private void RemakeLabelBounds(TileGrid grid, int y)
    {
        IntVector2 min = zone.MinimumBounds;
        IntVector2 max = zone.MaximumBounds;
        IntAabb2 labelBounds = zone.LabelBounds;

        // The bounds are cleared first so that only the widest row's zone tiles define them; for
        // example, zone tiles at x=3 and x=5 give a one-row box spanning 3 to 5.
        labelBounds.Empty();

        for (int x = min.x; x <= max.x; ++x)
        {
            Tile tile = grid.GetTile(x, y);
            if (tile == null) continue;
            if (tile.Zone != zone) continue;
            
            labelBounds.AddToContain(x, y);
        }
    }

    private IEnumerator ExpandBottom(TileGrid grid)    
    {
        IntVector2 min = zone.LabelBounds.Min;

        for (int y = min.y - 1; CanExpandVertically(grid, y); y = min.y - 1)
        {
            zone.LabelBounds.ExpandFromBottom(1);
            yield return null;
        }
    }

    private IEnumerator ExpandTop(TileGrid grid)
    {
        IntVector2 max = zone.LabelBounds.Max;

        for (int y = max.y + 1; CanExpandVertically(grid, y); y = max.y + 1)
        {
            zone.LabelBounds.ExpandFromTop(1);
            yield return null;
        }
    }

    private bool CanExpandVertically(TileGrid grid, int y)
    {
        IntVector2 min = zone.LabelBounds.Min;
        IntVector2 max = zone.LabelBounds.Max;

        int nonZoneCount = 0;

        for (int x = min.x; x <= max.x; ++x)
        {
            Tile tile = grid.GetTile(x, y);

            // A missing tile rejects the row no matter how many foreign tiles have been counted so
            // far.
            if (tile == null) return false;
            if (tile.Zone != zone)
            {
                nonZoneCount++;

                // With the limit of 1, a row holding one foreign tile passes, but a second foreign
                // tile fails it.
                if (nonZoneCount > MAX_NON_ZONE_COUNT_FOR_VERTICAL_EXPANSION)
                    return false;
            }
        }

        return true;
    }
}
}
