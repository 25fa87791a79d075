using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// A list of pooled rows shown under this object in the order added.
    /// </summary>
    public class GridContainer : MonoBehaviour
    {
        private readonly List<GridRow> rows = new List<GridRow>();

        /// <summary>
        /// Puts the row last under this object, keeping its local position and scale.
        /// </summary>
        public void AddRow(GridRow row)
        {
            row.transform.SetParent(transform, false);
            row.transform.SetAsLastSibling();
            rows.Add(row);
        }

        /// <summary>
        /// Gives every row back to its pool.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < rows.Count; ++i)
            {
                rows[i].GetComponent<SwarmItem>().Recycle();
            }
            rows.Clear();
        }
    }
}
