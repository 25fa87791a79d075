using System.Collections.Generic;
using UnityEngine;

namespace Common.Utils
{
    /// <summary>
    /// A component holding a list of data entries set in the inspector, found by id or index.
    /// </summary>
    public class DataClassPool<T> : MonoBehaviour where T : class, Identifiable
    {
        [SerializeField]
        private List<T> dataList = new List<T>();

        /// <summary>
        /// Creates an empty pool.
        /// </summary>
        public DataClassPool()
        {
        }

        /// <summary>
        /// Nothing to prepare: lookups read the list directly, so they work in whatever order
        /// the scene's Awake calls run. Subclasses register their resolvers after calling it.
        /// </summary>
        public virtual void Awake()
        {
        }

        /// <summary>
        /// The number of entries.
        /// </summary>
        public int Count
        {
            get { return dataList.Count; }
        }

        /// <summary>
        /// The entry at the index.
        /// </summary>
        public T GetAt(int index)
        {
            return dataList[index];
        }

        /// <summary>
        /// The entry with the id, or null when there is none.
        /// </summary>
        public T Find(string id)
        {
            for (int i = 0; i < dataList.Count; ++i)
            {
                if (dataList[i].Id == id)
                {
                    return dataList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// True when an entry has the id.
        /// </summary>
        public bool Contains(string id)
        {
            return Find(id) != null;
        }
    }
}
