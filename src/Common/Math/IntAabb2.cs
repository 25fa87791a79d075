namespace Common.Math
{
    /// <summary>
    /// An axis-aligned box of grid cells, Min and Max inclusive. Min and Max are live: the box
    /// changes them in place, so a reference taken earlier sees later growth.
    /// </summary>
    public class IntAabb2
    {
        private readonly IntVector2 min = new IntVector2();
        private readonly IntVector2 max = new IntVector2();
        private readonly IntVector2 center = new IntVector2();
        private bool isEmpty = true;

        /// <summary>
        /// The lowest corner.
        /// </summary>
        public IntVector2 Min
        {
            get { return min; }
        }

        /// <summary>
        /// The highest corner.
        /// </summary>
        public IntVector2 Max
        {
            get { return max; }
        }

        /// <summary>
        /// The middle cell, rounded down.
        /// </summary>
        public IntVector2 Center
        {
            get
            {
                center.Set((min.x + max.x) / 2, (min.y + max.y) / 2);
                return center;
            }
        }

        /// <summary>
        /// True until a cell is added after creation or Empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return isEmpty; }
        }

        /// <summary>
        /// Contains nothing again.
        /// </summary>
        public void Empty()
        {
            isEmpty = true;
            min.Set(0, 0);
            max.Set(0, 0);
        }

        /// <summary>
        /// Grows the box to contain the cell.
        /// </summary>
        public void AddToContain(IntVector2 position)
        {
            AddToContain(position.x, position.y);
        }

        /// <summary>
        /// Grows the box to contain the cell (x, y).
        /// </summary>
        public void AddToContain(int x, int y)
        {
            if (isEmpty)
            {
                min.Set(x, y);
                max.Set(x, y);
                isEmpty = false;
                return;
            }

            min.Set(System.Math.Min(min.x, x), System.Math.Min(min.y, y));
            max.Set(System.Math.Max(max.x, x), System.Math.Max(max.y, y));
        }

        /// <summary>
        /// Takes the other box's corners and emptiness.
        /// </summary>
        public void Copy(IntAabb2 other)
        {
            min.Set(other.min);
            max.Set(other.max);
            isEmpty = other.isEmpty;
        }

        /// <summary>
        /// Moves the bottom edge down by the number of rows.
        /// </summary>
        public void ExpandFromBottom(int rows)
        {
            min.y -= rows;
        }

        /// <summary>
        /// Moves the top edge up by the number of rows.
        /// </summary>
        public void ExpandFromTop(int rows)
        {
            max.y += rows;
        }
    }
}
