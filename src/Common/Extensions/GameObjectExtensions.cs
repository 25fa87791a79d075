using UnityEngine;

namespace Common
{
    /// <summary>
    /// Shorthands on game objects.
    /// </summary>
    public static class GameObjectExtensions
    {
        /// <summary>
        /// SetActive(true).
        /// </summary>
        public static void Activate(this GameObject go)
        {
            go.SetActive(true);
        }

        /// <summary>
        /// SetActive(false).
        /// </summary>
        public static void Deactivate(this GameObject go)
        {
            go.SetActive(false);
        }
    }
}
