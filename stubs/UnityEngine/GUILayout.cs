// Stands in for the engine's immediate-mode GUI layout (GUILayout); nothing is drawn.
namespace UnityEngine
{
    /// <summary>A layout option for GUILayout calls.</summary>
    public sealed class GUILayoutOption
    {
    }

    /// <summary>Immediate-mode GUI layout; no-ops, buttons are never pressed.</summary>
    public class GUILayout
    {
        /// <summary>Opens a vertical group.</summary>
        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        /// <summary>Closes a vertical group.</summary>
        public static void EndVertical()
        {
        }

        /// <summary>A button; false, as no click reaches it.</summary>
        public static bool Button(string text, params GUILayoutOption[] options) => false;
    }
}
