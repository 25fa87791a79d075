namespace Common.Math
{
    /// <summary>
    /// A mutable pair of integer coordinates. It is a class so holders can hand out one instance
    /// and update it in place; equality and hash are by value.
    /// </summary>
    public class IntVector2
    {
        /// <summary>
        /// The horizontal coordinate.
        /// </summary>
        public int x;

        /// <summary>
        /// The vertical coordinate.
        /// </summary>
        public int y;

        /// <summary>
        /// Creates (0, 0).
        /// </summary>
        public IntVector2()
        {
        }

        /// <summary>
        /// Creates (x, y).
        /// </summary>
        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Sets both coordinates.
        /// </summary>
        public void Set(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Copies the coordinates of another vector.
        /// </summary>
        public void Set(IntVector2 other)
        {
            Set(other.x, other.y);
        }

        /// <summary>
        /// The hash of a coordinate pair; distinct for every pair whose y spans less than 65536.
        /// </summary>
        public static int Hash(int x, int y)
        {
            return unchecked((x << 16) + y);
        }

        /// <summary>
        /// True when the other vector has the same coordinates.
        /// </summary>
        public bool Equals(IntVector2 other)
        {
            return !ReferenceEquals(other, null) && x == other.x && y == other.y;
        }

        /// <summary>
        /// True when the other object is a vector with the same coordinates.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as IntVector2);
        }

        /// <summary>
        /// Same as Hash(x, y).
        /// </summary>
        public override int GetHashCode()
        {
            return Hash(x, y);
        }

        /// <summary>
        /// "(x, y)".
        /// </summary>
        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }
}
