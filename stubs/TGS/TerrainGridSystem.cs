// Stands in for Terrain Grid System's TerrainGridSystem: a flat grid of equal cells over the object's transform.
using System.Collections.Generic;
using UnityEngine;

namespace TGS
{
    /// <summary>
    /// A grid of rowCount x columnCount equal cells spanning the transform's localScale (x by y),
    /// centred on its position. Cells are row-major from the bottom-left: cells[i] is column
    /// i % columnCount of row i / columnCount. The layout follows the transform and counts when
    /// they change.
    /// </summary>
    public class TerrainGridSystem : MonoBehaviour
    {
        [SerializeField] private int _cellRowCount = 8;
        [SerializeField] private int _cellColumnCount = 8;

        private readonly List<Cell> cellList = new List<Cell>();
        private Vector3 laidOutPosition;
        private Vector3 laidOutScale;
        private int laidOutRows;
        private int laidOutColumns;

        /// <summary>Every cell, row-major from the bottom-left.</summary>
        public List<Cell> cells
        {
            get
            {
                LayOut();
                return cellList;
            }
        }

        /// <summary>Number of rows (y).</summary>
        public int rowCount
        {
            get { return _cellRowCount; }
        }

        /// <summary>Number of columns (x).</summary>
        public int columnCount
        {
            get { return _cellColumnCount; }
        }

        /// <summary>The cell's index, or -1 for null.</summary>
        public int CellGetIndex(Cell cell)
        {
            return cell == null ? -1 : cell.index;
        }

        /// <summary>
        /// The cell under the point (z ignored), or null off the grid. Without worldSpace the
        /// point is in the grid's local space, where the grid spans -0.5 to 0.5.
        /// </summary>
        public Cell CellGetAtPosition(Vector3 position, bool worldSpace)
        {
            LayOut();
            if (!worldSpace)
            {
                position = new Vector3(laidOutPosition.x + position.x * laidOutScale.x,
                    laidOutPosition.y + position.y * laidOutScale.y, position.z);
            }
            if (cellList.Count == 0)
            {
                return null;
            }
            Cell first = cellList[0];
            Vector3 min = first.BottomLeftWorldPosition;
            int column = Mathf.FloorToInt((position.x - min.x) / first.WorldWidth);
            int row = Mathf.FloorToInt((position.y - min.y) / first.WorldHeight);
            return GetCellAt(column, row);
        }

        /// <summary>The world centre of the cell at index.</summary>
        public Vector3 CellGetPosition(int index)
        {
            return cells[index].CenterWorldPosition;
        }

        /// <summary>The cell at column x, row y, or null outside the grid.</summary>
        public Cell GetCellAt(int x, int y)
        {
            LayOut();
            if (x < 0 || x >= _cellColumnCount || y < 0 || y >= _cellRowCount)
            {
                return null;
            }
            return cellList[y * _cellColumnCount + x];
        }

        /// <summary>Makes the cells anew when the counts, position or scale differ from the last layout.</summary>
        private void LayOut()
        {
            Vector3 position = transform.position;
            Vector3 scale = transform.localScale;
            if (cellList.Count > 0 && laidOutRows == _cellRowCount && laidOutColumns == _cellColumnCount
                && laidOutPosition.Equals(position) && laidOutScale.Equals(scale))
            {
                return;
            }
            laidOutRows = _cellRowCount;
            laidOutColumns = _cellColumnCount;
            laidOutPosition = position;
            laidOutScale = scale;

            cellList.Clear();
            float width = scale.x / _cellColumnCount;
            float height = scale.y / _cellRowCount;
            float minX = position.x - scale.x / 2f;
            float minY = position.y - scale.y / 2f;
            for (int i = 0; i < _cellRowCount * _cellColumnCount; i++)
            {
                int row = i / _cellColumnCount;
                int column = i % _cellColumnCount;
                Vector3 bottomLeft = new Vector3(minX + column * width, minY + row * height, position.z);
                cellList.Add(new Cell(i, row, column, bottomLeft, width, height));
            }
        }
    }
}
