/*
 * Base asset type for ways of drawing a tile item.
 */
using UnityEngine;

namespace Game
{
    internal abstract class TileRenderer : ScriptableObject
    {
        public abstract void Render(TileItem tileItem);
    }
}
