using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// A dictionary that also keeps its values in insertion order, read by index.
    /// </summary>
    public class ListDictionary<K, V>
    {
        private readonly Dictionary<K, V> map = new Dictionary<K, V>();
        private readonly List<K> keys = new List<K>();
        private readonly List<V> values = new List<V>();

        /// <summary>
        /// The number of entries.
        /// </summary>
        public int Count
        {
            get { return values.Count; }
        }

        /// <summary>
        /// A new array of the values in insertion order.
        /// </summary>
        public V[] Values
        {
            get { return values.ToArray(); }
        }

        /// <summary>
        /// Adds the value under the key; a key already present has its value replaced in place.
        /// </summary>
        public void Add(K key, V value)
        {
            if (map.ContainsKey(key))
            {
                values[keys.IndexOf(key)] = value;
            }
            else
            {
                keys.Add(key);
                values.Add(value);
            }
            map[key] = value;
        }

        /// <summary>
        /// Removes the entry under the key, if any.
        /// </summary>
        public void Remove(K key)
        {
            int index = keys.IndexOf(key);
            if (index < 0)
            {
                return;
            }
            keys.RemoveAt(index);
            values.RemoveAt(index);
            map.Remove(key);
        }

        /// <summary>
        /// Removes every entry.
        /// </summary>
        public void Clear()
        {
            map.Clear();
            keys.Clear();
            values.Clear();
        }

        /// <summary>
        /// True when an entry has the key.
        /// </summary>
        public bool ContainsKey(K key)
        {
            return map.ContainsKey(key);
        }

        /// <summary>
        /// The value at the index, in insertion order.
        /// </summary>
        public V GetAt(int index)
        {
            return values[index];
        }

        /// <summary>
        /// The value under the key; a missing key throws KeyNotFoundException.
        /// </summary>
        public V GetWithKey(K key)
        {
            return map[key];
        }
    }
}
