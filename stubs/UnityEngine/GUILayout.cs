// Stands in for the engine's immediate-mode GUI layout (GUILayout); nothing is drawn, EngineStandIn presses buttons by label.
namespace UnityEngine
{
    /// <summary>A layout option for GUILayout calls.</summary>
    public sealed class GUILayoutOption
    {
    }

    /// <summary>Immediate-mode GUI layout; no-ops but for the button EngineStandIn.PressButton presses.</summary>
    public class GUILayout
    {
        /// <summary>The label of the button pressed in the OnGUI pass under way, or null.</summary>
        internal static string pressed;

        /// <summary>Opens a vertical group.</summary>
        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        /// <summary>Closes a vertical group.</summary>
        public static void EndVertical()
        {
        }

        /// <summary>A button; true for the first one with the pressed label, which takes the click.</summary>
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            if (text != pressed)
            {
                return false;
            }
            pressed = null;
            return true;
        }
    }
}
