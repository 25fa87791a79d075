// Stands in for the engine's input source: the start feeds keys, buttons and the pointer here.
namespace UnityEngine
{
    public static partial class EngineStandIn
    {
        /// <summary>Presses (down) or releases a key; the edge shows in GetKeyDown/GetKeyUp during the next frame only.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            Feed(Input.heldKeys, Input.pressedKeys, Input.releasedKeys, key, down);
        }

        /// <summary>Presses (down) or releases a mouse button (0 left, 1 right, 2 middle), with edges as SetKey.</summary>
        public static void SetMouseButton(int button, bool down)
        {
            Feed(Input.heldButtons, Input.pressedButtons, Input.releasedButtons, button, down);
        }

        /// <summary>Moves the pointer to a screen position in pixels (origin bottom left).</summary>
        public static void SetMousePosition(Vector3 position)
        {
            Input.mousePosition = position;
        }

        private static void Feed<T>(System.Collections.Generic.HashSet<T> held, System.Collections.Generic.HashSet<T> pressed,
            System.Collections.Generic.HashSet<T> released, T item, bool down)
        {
            if (down && held.Add(item))
            {
                pressed.Add(item);
            }
            else if (!down && held.Remove(item))
            {
                released.Add(item);
            }
        }
    }
}
