/*
 * Unity test scene for the A* pathfinder. On Start it spawns a gridWidth by gridHeight field of
 * tile prefabs and stores their TestTile components in a TileTable. It then registers each tile
 * with an AStar instance and links every tile to its in-grid axis neighbors. Pressing the Go
 * button resolves a path from the start to the target coordinates and paints it yellow. Start is
 * green, target red and blocked tiles blue.
 */
using JalnoRix.AStar;
using JalnoRix.Test;
using UnityEngine;

public class TileGrid : MonoBehaviour {
    // ========== <Serialized Fields> ==========

    [SerializeField]
    private GameObject tilePrefab;
    [SerializeField]
    private float tileSize;
    [SerializeField]
    private int gridWidth;
    [SerializeField]
    private int gridHeight;
    /// <summary>
    /// Start and target are grid coordinates and must lie inside the grid for the table lookups in
    /// PerformAStar.
    /// </summary>
    [SerializeField]
    private int startX;
    [SerializeField]
    private int startY;
    [SerializeField]
    private int targetX;
    [SerializeField]
    private int targetY;
    /// <summary>
    /// Grid cells flagged unreachable after linking. Each must lie inside the grid, since the
    /// lookup asserts that a tile exists.
    /// </summary>
    [SerializeField]
    private TilePosition[] unreachableTiles;

    // ========== </Serialized Fields> ==========


    private TileTable table;
    private AStar<TestTile> star;
    private NodeHandle<TestTile> startHandle;
    private NodeHandle<TestTile> targetHandle;
    private AStarPath<TestTile> path;


    /// <summary>
    /// CreateTiles must run first because PrepareAStar reads the filled table. The path object is
    /// then reused by every Go press.
    /// </summary>
    void Start() {
        CreateTiles();
        PrepareAStar();

        path = new AStarPath<TestTile>();
    }


    void OnGUI() {
        GUILayout.BeginVertical();

        if (GUILayout.Button("Go")) {
            PerformAStar();
        }

        GUILayout.EndVertical();
    }


    private void PerformAStar() {
        startHandle = table.Get(startX, startY).Handle;
        targetHandle = table.Get(targetX, targetY).Handle;

        // Fills the shared path. The tile heuristic scores each tile as ten times its larger axis
        // distance to the target.
        star.ResolvePath(path, startHandle, targetHandle, TileHeuristicCostCalculator.GetInstance(), null);

        if (path.Reachable) { // Start-target pair reachable
            while (path.HasMorePath()) {
                TestTile tile = path.NextPath();
                SetColor(tile.gameObject, Color.yellow);
            }
        }
        else { // Unreachable
            Debug.Log("Goal unreachable");
        }
    }


    private void CreateTiles() {
        table = new TileTable(gridWidth, gridHeight);
        // Centers the grid on the parent origin: with tileSize 1 and gridWidth 4, halfWidth is 2
        // and tile centers fall at -1.5, -0.5, 0.5 and 1.5.
        var halfWidth = tileSize * gridWidth * 0.5f;
        var halfHeight = tileSize * gridHeight * 0.5f;
        var firstTilePoint = new Vector3 {
                x = -halfWidth + tileSize * 0.5f,
                y = -halfHeight + tileSize * 0.5f,
        };
        var tilePoint = new Vector3();
        var parentTransform = transform;
        for (var i = 0; i < gridWidth; ++i) {
            for (var j = 0; j < gridHeight; ++j) {

                // Create tile object
                tilePoint.x = firstTilePoint.x + i * tileSize;
                tilePoint.y = firstTilePoint.y + j * tileSize;
                var tileObject = Instantiate(tilePrefab, tilePoint, Quaternion.identity);
                ColorTile(tileObject, i, j);
                tileObject.name = $"Tile({i}, {j})";

                // Put into table
                var tile = tileObject.GetComponent<TestTile>();
                table.Set(tile, i, j);

                // Structure in hierarchy
                tileObject.transform.parent = parentTransform;
            }
        }
    }


    private void ColorTile(GameObject tileObject, int x, int y) {
        // The two checks are independent, so if start equals target the tile ends red.
        if (x == startX && y == startY) {
            SetColor(tileObject, Color.green);
        }
        if (x == targetX && y == targetY) {
            SetColor(tileObject, Color.red);
        }
    }


    private void SetColor(GameObject tileObject, Color color) {
        var renderers = tileObject.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers) {
            renderer.material.color = color;
        }
    }


    private void PrepareAStar() {
        star = new AStar<TestTile>();

        // Add all tiles
        for (var i = 0; i < gridWidth; ++i) {
            for (var j = 0; j < gridHeight; ++j) {
                Debug.Log($"Preparing {i}, {j}");
                var tile = table.Get(i, j);
                var handle = star.Add(tile);
                // Each tile receives its handle and grid position here, before any TileLink is
                // built, because links read positions and paths attach to handles.
                tile.Init(handle, new TilePosition(i, j));
            }
        }

        // Build paths between tiles
        for (var i = 0; i < gridWidth; ++i) {
            for (var j = 0; j < gridHeight; ++j) {
                PrepareNeighbors(i, j);
            }
        }

        // Set unreachable tiles
        foreach (var position in unreachableTiles) {
            var tile = table.Get(position.x, position.y);
            // Blocking only flags the tile. The links built earlier still point at it, and
            // TileLink asks the destination tile whether it is reachable.
            tile.SetReachable(false);
            SetColor(tile.gameObject, Color.blue);
        }
    }


    /// <summary>
    /// Links only the four axis neighbors, so every link here costs 10 and diagonal moves never
    /// occur.
    /// </summary>
    private void PrepareNeighbors(int x, int y) {
        var tile = table.Get(x, y);

        var neighborPosition = new TilePosition();

        // Upper
        neighborPosition.x = x;
        neighborPosition.y = y + 1;
        AddNeighbor(tile, neighborPosition);

        // Center
        neighborPosition.x = x - 1;
        neighborPosition.y = y;
        AddNeighbor(tile, neighborPosition);
        neighborPosition.x = x + 1;
        neighborPosition.y = y;
        AddNeighbor(tile, neighborPosition);

        // Lower
        neighborPosition.x = x;
        neighborPosition.y = y - 1;
        AddNeighbor(tile, neighborPosition);
    }


    /// <summary>
    /// Skips positions outside the grid before the table lookup. Edge tiles have fewer neighbors,
    /// and an out-of-range position would map to another row or past the array.
    /// </summary>
    private void AddNeighbor(TestTile tile, TilePosition neighborPosition) {

        // Out of bounds
        if (neighborPosition.x < 0 || neighborPosition.x >= gridWidth) {
            return;
        }
        if (neighborPosition.y < 0 || neighborPosition.y >= gridHeight) {
            return;
        }

        var neighbor = table.Get(neighborPosition.x, neighborPosition.y);
        tile.Handle.AddPath(neighbor.Handle, new TileLink(tile, neighbor));
    }
}
