// Stands in for Terrain Grid System's Cell, with the world positions and sizes the game reads from it.
using UnityEngine;

namespace TGS
{
    /// <summary>
    /// One cell of the grid: its place in the grid (x = column, y = row) and its rectangle in the
    /// world, which its TerrainGridSystem lays out.
    /// </summary>
    public class Cell
    {
        /// <summary>Position in TerrainGridSystem.cells.</summary>
        public int index;
        /// <summary>Row, counted from the bottom.</summary>
        public int row;
        /// <summary>Column, counted from the left.</summary>
        public int column;
        /// <summary>The column.</summary>
        public int x;
        /// <summary>The row.</summary>
        public int y;

        private readonly Vector3 bottomLeft;
        private readonly float width;
        private readonly float height;

        internal Cell(int index, int row, int column, Vector3 bottomLeft, float width, float height)
        {
            this.index = index;
            this.row = row;
            this.column = column;
            x = column;
            y = row;
            this.bottomLeft = bottomLeft;
            this.width = width;
            this.height = height;
        }

        /// <summary>Width in world units.</summary>
        public float WorldWidth
        {
            get { return width; }
        }

        /// <summary>Height in world units.</summary>
        public float WorldHeight
        {
            get { return height; }
        }

        /// <summary>The minimum corner, on the grid's plane.</summary>
        public Vector3 BottomLeftWorldPosition
        {
            get { return bottomLeft; }
        }

        /// <summary>The maximum corner, on the grid's plane.</summary>
        public Vector3 TopRightWorldPosition
        {
            get { return new Vector3(bottomLeft.x + width, bottomLeft.y + height, bottomLeft.z); }
        }

        /// <summary>The centre, on the grid's plane.</summary>
        public Vector3 CenterWorldPosition
        {
            get { return new Vector3(bottomLeft.x + width / 2f, bottomLeft.y + height / 2f, bottomLeft.z); }
        }

        /// <summary>The middle of the bottom edge.</summary>
        public Vector3 BottomCenterWorldPosition
        {
            get { return new Vector3(bottomLeft.x + width / 2f, bottomLeft.y, bottomLeft.z); }
        }

        /// <summary>
        /// Whether the point lies over the cell, z ignored. The bottom and left edges belong to the
        /// cell and the top and right ones to the next, so a point at BottomCenterWorldPosition is
        /// inside.
        /// </summary>
        public bool Contains(Vector3 worldPosition)
        {
            return worldPosition.x >= bottomLeft.x && worldPosition.x < bottomLeft.x + width
                && worldPosition.y >= bottomLeft.y && worldPosition.y < bottomLeft.y + height;
        }
    }
}
