// Stands in for Gamelogic Grids 2 and its Extensions: the three types TestGridsPro names, with no behaviour.
using System;
using UnityEngine;

namespace Gamelogic.Extensions
{
    /// <summary>Gamelogic's MonoBehaviour base.</summary>
    public class GLMonoBehaviour : MonoBehaviour
    {
    }
}

namespace Gamelogic.Grids2
{
    /// <summary>A grid cell drawn with a sprite.</summary>
    public class SpriteCell : MonoBehaviour
    {
    }

    /// <summary>A grid point editable in the inspector.</summary>
    [Serializable]
    public class InspectableGridPoint2
    {
    }
}
