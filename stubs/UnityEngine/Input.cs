// Stands in for the engine's input (Input); the state is fed by the start through EngineStandIn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Keyboard and mouse state of the current frame.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> pressedKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> releasedKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<int> heldButtons = new HashSet<int>();
        internal static readonly HashSet<int> pressedButtons = new HashSet<int>();
        internal static readonly HashSet<int> releasedButtons = new HashSet<int>();

        /// <summary>The pointer in screen pixels (origin bottom left).</summary>
        public static Vector3 mousePosition { get; internal set; }

        /// <summary>Whether key is held.</summary>
        public static bool GetKey(KeyCode key) => heldKeys.Contains(key);

        /// <summary>Whether key went down this frame.</summary>
        public static bool GetKeyDown(KeyCode key) => pressedKeys.Contains(key);

        /// <summary>Whether key went up this frame.</summary>
        public static bool GetKeyUp(KeyCode key) => releasedKeys.Contains(key);

        /// <summary>Whether the mouse button (0 left, 1 right, 2 middle) is held.</summary>
        public static bool GetMouseButton(int button) => heldButtons.Contains(button);

        /// <summary>Whether the mouse button went down this frame.</summary>
        public static bool GetMouseButtonDown(int button) => pressedButtons.Contains(button);

        /// <summary>Whether the mouse button went up this frame.</summary>
        public static bool GetMouseButtonUp(int button) => releasedButtons.Contains(button);

        /// <summary>Releases every key and button; a new world starts with none held.</summary>
        internal static void ResetState()
        {
            heldKeys.Clear();
            heldButtons.Clear();
            EndFrame();
        }

        /// <summary>Clears the down/up edges; the frame loop calls it after each frame.</summary>
        internal static void EndFrame()
        {
            pressedKeys.Clear();
            releasedKeys.Clear();
            pressedButtons.Clear();
            releasedButtons.Clear();
        }
    }
}
