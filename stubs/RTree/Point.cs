// Stands in for the RTree library's Point: a query position.
namespace RTree
{
    /// <summary>A point for Nearest queries.</summary>
    public class Point
    {
        /// <summary>The x coordinate.</summary>
        public float x;
        /// <summary>The y coordinate.</summary>
        public float y;
        /// <summary>The z coordinate (not used by the 2-D queries).</summary>
        public float z;

        /// <summary>The point (x, y, z).</summary>
        public Point(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}
