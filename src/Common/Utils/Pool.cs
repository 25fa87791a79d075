using System.Collections.Generic;

namespace Common.Utils
{
    /// <summary>
    /// Keeps recycled instances for reuse and makes new ones when none is free. Instances come
    /// back as they were left; callers reset them.
    /// </summary>
    public class Pool<T> where T : new()
    {
        private readonly Stack<T> free = new Stack<T>();

        /// <summary>
        /// A recycled instance, or a new one when none is free.
        /// </summary>
        public T Request()
        {
            return free.Count > 0 ? free.Pop() : new T();
        }

        /// <summary>
        /// Gives the instance back for a later Request.
        /// </summary>
        public void Recycle(T item)
        {
            free.Push(item);
        }
    }
}
