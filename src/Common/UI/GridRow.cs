using UnityEngine;

namespace Common
{
    /// <summary>
    /// A row that a GridContainer lays out; a pooled object (SwarmItem) recycled when the grid
    /// is cleared.
    /// </summary>
    [RequireComponent(typeof(SwarmItem))]
    public class GridRow : MonoBehaviour
    {
    }
}
