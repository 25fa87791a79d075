// Stands in for the RTree library's Rectangle: an axis-aligned box with closed bounds.
namespace RTree
{
    /// <summary>A box from min to max on x and y, bounds included.</summary>
    public class Rectangle
    {
        internal float minX;
        internal float minY;
        internal float maxX;
        internal float maxY;

        /// <summary>The box at the origin with no size.</summary>
        public Rectangle()
        {
        }

        /// <summary>The box spanning both corners, in either order.</summary>
        public Rectangle(float x1, float y1, float x2, float y2)
        {
            Set(x1, y1, x2, y2);
        }

        /// <summary>The box spanning both corners; z is not kept, as every query is on x and y.</summary>
        public Rectangle(float x1, float y1, float x2, float y2, float z1, float z2)
        {
            Set(x1, y1, x2, y2);
        }

        /// <summary>Spans the box from one corner to the other, in either order.</summary>
        public void Set(float x1, float y1, float x2, float y2)
        {
            minX = System.Math.Min(x1, x2);
            minY = System.Math.Min(y1, y2);
            maxX = System.Math.Max(x1, x2);
            maxY = System.Math.Max(y1, y2);
        }

        internal Rectangle Copy()
        {
            return (Rectangle)MemberwiseClone();
        }

        internal bool SameAs(Rectangle other)
        {
            return minX == other.minX && minY == other.minY && maxX == other.maxX && maxY == other.maxY;
        }

        /// <summary>Whether the boxes share a point; touching counts.</summary>
        internal bool Intersects(Rectangle other)
        {
            return maxX >= other.minX && minX <= other.maxX && maxY >= other.minY && minY <= other.maxY;
        }

        /// <summary>Whether other lies wholly inside this box, edges included.</summary>
        internal bool Contains(Rectangle other)
        {
            return minX <= other.minX && other.maxX <= maxX && minY <= other.minY && other.maxY <= maxY;
        }

        /// <summary>Distance on x and y from the point to the nearest point of the box; 0 inside.</summary>
        internal float Distance(Point point)
        {
            float dx = point.x < minX ? minX - point.x : (point.x > maxX ? point.x - maxX : 0f);
            float dy = point.y < minY ? minY - point.y : (point.y > maxY ? point.y - maxY : 0f);
            return (float)System.Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
