// Stands in for the RTree library's RTree<T> (a port of jsi, as the game customised it), as a linear scan.
using System;
using System.Collections.Generic;

namespace RTree
{
    /// <summary>
    /// Items kept with a rectangle each, queried by area and by distance. Results are appended to
    /// the caller's list. A plain list scanned in full stands in for the tree: the game keeps a
    /// few thousand entries at most.
    /// </summary>
    public class RTree<T>
    {
        private readonly List<T> items = new List<T>();
        private readonly Dictionary<T, Rectangle> rectangles = new Dictionary<T, Rectangle>();
        private readonly List<KeyValuePair<float, T>> nearest = new List<KeyValuePair<float, T>>();

        /// <summary>The node sizes of the real tree; a scan has no nodes, so they are not kept.</summary>
        public RTree(int maxNodeEntries, int minNodeEntries)
        {
        }

        /// <summary>How many items are stored.</summary>
        public int Count
        {
            get { return items.Count; }
        }

        /// <summary>Stores the item with a copy of the rectangle. An item already stored throws ArgumentException.</summary>
        public void Add(Rectangle rectangle, T item)
        {
            rectangles.Add(item, rectangle.Copy());
            items.Add(item);
        }

        /// <summary>
        /// Removes the item if it was stored with an equal rectangle and says whether it did; with
        /// another rectangle the entry stays. An item never stored throws KeyNotFoundException.
        /// </summary>
        public bool Delete(Rectangle rectangle, T item)
        {
            if (!rectangles[item].SameAs(rectangle))
            {
                return false;
            }
            rectangles.Remove(item);
            items.Remove(item);
            return true;
        }

        /// <summary>Appends each item whose rectangle lies wholly inside rectangle, edges included.</summary>
        public void Contains(Rectangle rectangle, ICollection<T> results)
        {
            foreach (T item in items)
            {
                if (rectangle.Contains(rectangles[item]))
                {
                    results.Add(item);
                }
            }
        }

        /// <summary>Appends each item whose rectangle shares a point with rectangle; touching counts.</summary>
        public void Intersects(Rectangle rectangle, ICollection<T> results)
        {
            foreach (T item in items)
            {
                if (rectangle.Intersects(rectangles[item]))
                {
                    results.Add(item);
                }
            }
        }

        /// <summary>
        /// Tries the items within maxDistance of the point (measured to the nearest point of their
        /// rectangle, 0 inside) nearest first, equal distances in insertion order, and appends the
        /// first that passes the filter; the filter is not called on the items beyond it.
        /// </summary>
        public void Nearest(Point point, float maxDistance, ICollection<T> results, Func<T, bool> filter)
        {
            nearest.Clear();
            foreach (T item in items)
            {
                float distance = rectangles[item].Distance(point);
                if (distance <= maxDistance)
                {
                    nearest.Add(new KeyValuePair<float, T>(distance, item));
                }
            }
            // A stable sort keeps insertion order among equal distances.
            foreach (KeyValuePair<float, T> entry in System.Linq.Enumerable.OrderBy(nearest, e => e.Key))
            {
                if (filter(entry.Value))
                {
                    results.Add(entry.Value);
                    return;
                }
            }
        }
    }
}
