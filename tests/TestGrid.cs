using Common.Query;
using TGS;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// A fresh world with a TGS grid of the size and a Game.TileGrid over it, as the scene's
    /// TerrainGridSystemHandler and TileGrid give them; the grid's tiles come with the next frame.
    /// </summary>
    internal static class TestGrid
    {
        public static Game.TileGrid Create(int columns, int rows)
        {
            EngineStandIn.Reset();
            GameObject tgsObject = new GameObject("TerrainGridSystem");
            tgsObject.transform.localScale = new Vector3(columns, rows, 1);
            TerrainGridSystem tgs = tgsObject.AddComponent<TerrainGridSystem>();
            EngineStandIn.SetField(tgs, "_cellColumnCount", columns);
            EngineStandIn.SetField(tgs, "_cellRowCount", rows);
            QuerySystem.RegisterResolver("GetTerrainGridSystem", request => tgs);
            return new GameObject("TileGrid").AddComponent<Game.TileGrid>();
        }
    }
}
