/*
 * Renders tiles as text. It queries each tile in turn and maps it to one character by a fixed
 * layer priority, then prints the object legend and the zones it met. The camera overload turns
 * the screen corners into world coordinates and passes the rectangle to the other overload. The
 * legend and zone set are rebuilt on each print, so object letters follow first appearance,
 * scanning from the top row, left to right.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Common.Query;
using Game;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Prints a part of the map as the world camera would show it, one character a tile, top row first:
    /// @ a character, + a build order, # a wall, | a door, T a tree or bush, a letter an object (named in
    /// the legend), : a floor, . a zone's tile, space the bare ground. The zones are listed with their tiles.
    /// </summary>
    public static class MapPrinter
    {
        /// <summary>
        /// Prints the tiles the world camera sees.
        /// </summary>
        public static void Print(TextWriter output)
        {
            // GameObject.Find returns null when no WorldCamera exists, and GetComponent then
            // throws NullReferenceException.
            Camera camera = GameObject.Find("WorldCamera").GetComponent<Camera>();
            Vector3 min = camera.ScreenToWorldPoint(Vector3.zero);
            Vector3 max = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
            int x = Mathf.FloorToInt(min.x);
            int y = Mathf.FloorToInt(min.y);
            // Flooring the low corner and ceiling the high one covers partly visible tiles: min.x
            // 3.4 and max.x 12.1 give x=3, width 10, columns 3 to 12.
            Print(output, x, y, Mathf.CeilToInt(max.x) - x, Mathf.CeilToInt(max.y) - y);
        }

        /// <summary>
        /// Prints the tiles from column x, row y, width by height.
        /// </summary>
        public static void Print(TextWriter output, int x, int y, int width, int height)
        {
            HashSet<(int, int)> characters = Characters();
            Dictionary<string, char> legend = new Dictionary<string, char>();
            HashSet<Zone> zones = new HashSet<Zone>();
            output.WriteLine("   " + Ruler(x, width));
            // Rows run from the top down because world y grows upward.
            for (int row = y + height - 1; row >= y; row--)
            {
                // Row labels are padded to two characters plus a space, matching the three-space
                // indent before the ruler.
                StringBuilder line = new StringBuilder(row.ToString().PadLeft(2) + " ");
                for (int column = x; column < x + width; column++)
                {
                    Tile tile = TileAt(column, row);
                    if (tile?.Zone != null)
                    {
                        zones.Add(tile.Zone);
                    }
                    // A character is drawn over the tile's contents, but a missing tile prints
                    // blank even when a character stands there.
                    line.Append(tile == null ? ' ' : characters.Contains((column, row)) ? '@' : Symbol(tile, legend));
                }
                // Trailing blanks are trimmed, so rows ending in bare ground are shorter.
                output.WriteLine(line.ToString().TrimEnd());
            }
            foreach (KeyValuePair<string, char> entry in legend)
            {
                output.WriteLine("  " + entry.Value + " " + entry.Key);
            }
            foreach (Zone zone in zones)
            {
                output.WriteLine("  zone " + zone.Type + " " + zone.Id + ": " + zone.MinimumBounds.x + " " + zone.MinimumBounds.y + " to "
                    + zone.MaximumBounds.x + " " + zone.MaximumBounds.y + (zone.IsUsable ? "" : " (unusable)"));
            }
        }

        private static string Ruler(int x, int width)
        {
            StringBuilder ruler = new StringBuilder();
            for (int column = x; column < x + width; column++)
            {
                // Multiples of 10 show their tens digit and multiples of 5 an apostrophe: x=8,
                // width 15 gives "  1    '    2" after trimming.
                ruler.Append(column % 10 == 0 ? (char)('0' + column / 10 % 10) : column % 5 == 0 ? '\'' : ' ');
            }
            return ruler.ToString().TrimEnd();
        }

        private static Tile TileAt(int x, int y)
        {
            Common.Query.IQueryRequest request = QuerySystem.Start("GetTileAtCoordinates");
            request.AddParameter("X", x);
            request.AddParameter("Y", y);
            // A null result means no tile at those coordinates, which Print shows as a space.
            return QuerySystem.Complete<Tile>(request);
        }

        private static char Symbol(Tile tile, Dictionary<string, char> legend)
        {
            // The order of checks is the precedence: a build order beats a wall, then a door, an
            // object, a tree, a floor and a zone.
            if (tile.HasTaskItems)
            {
                return '+';
            }
            if (tile.GetItem(TileLayers.STRUCTURES) != null)
            {
                return '#';
            }
            if (tile.GetItem(TileLayers.DOOR) != null)
            {
                return '|';
            }
            // An object on the objects layer hides a mounted object on the same tile.
            TileItem item = tile.GetItem(TileLayers.OBJECTS) ?? tile.GetItem(TileLayers.MOUNTED_OBJECTS);
            if (item != null)
            {
                string id = item.Data.ItemId;
                if (!legend.ContainsKey(id))
                {
                    // Ids get letters in order of first appearance, and the 27th id wraps back to
                    // a, so ids beyond 26 share letters.
                    legend[id] = (char)('a' + legend.Count % 26);
                }
                return legend[id];
            }
            if (tile.GetItem(TileLayers.TREES) != null)
            {
                return 'T';
            }
            if (tile.GetItem(TileLayers.FLOOR) != null)
            {
                return ':';
            }
            return tile.Zone != null ? '.' : ' ';
        }

        /// <summary>
        /// The tiles the characters stand on.
        /// </summary>
        private static HashSet<(int, int)> Characters()
        {
            HashSet<(int, int)> tiles = new HashSet<(int, int)>();
            foreach (Character character in ScreenPrinter.Characters())
            {
                Vector3 position = character.transform.position;
                // Positions are floored to tile coordinates: (4.7, -0.2) is tile (4, -1).
                tiles.Add((Mathf.FloorToInt(position.x), Mathf.FloorToInt(position.y)));
            }
            return tiles;
        }
    }
}
