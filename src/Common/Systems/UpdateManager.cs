using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Updates many items from one component: each Update calls the action set by Init once for
    /// every added item, in the order added. Items may be added or removed during the pass.
    /// </summary>
    public abstract class UpdateManager<T> : MonoBehaviour
    {
        private readonly List<T> items = new List<T>();
        private System.Action<T> updateAction;

        /// <summary>
        /// Index of the item being updated, -1 outside a pass.
        /// </summary>
        private int current = -1;

        protected void Init(System.Action<T> updateAction)
        {
            this.updateAction = updateAction;
        }

        public void Add(T item)
        {
            items.Add(item);
        }

        /// <summary>
        /// Removes the item; during a pass the items after it are still each updated once.
        /// </summary>
        public void Remove(T item)
        {
            int index = items.IndexOf(item);
            if (index < 0)
            {
                return;
            }
            items.RemoveAt(index);
            if (index <= current)
            {
                --current;
            }
        }

        private void Update()
        {
            for (current = 0; current < items.Count; ++current)
            {
                updateAction(items[current]);
            }
            current = -1;
        }
    }
}
