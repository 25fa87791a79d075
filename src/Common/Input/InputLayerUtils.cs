using System.Collections.Generic;

/// <summary>
/// The stack of input layers. Input goes only to the layer on top: a processor or element of
/// that layer, or of the base layer (empty name) while no layer is pushed.
/// </summary>
public static class InputLayerUtils
{
    private static readonly List<string> STACK = new List<string>();

    /// <summary>
    /// Puts the layer on top, so only its processors get input.
    /// </summary>
    public static void PushInputLayer(string layerName)
    {
        STACK.Add(layerName);
    }

    /// <summary>
    /// Takes the topmost entry of the layer off the stack.
    /// </summary>
    public static void PopInputLayer(string layerName)
    {
        int index = STACK.LastIndexOf(layerName);
        Assertion.Assert(index >= 0, "Input layer not pushed: " + layerName);
        STACK.RemoveAt(index);
    }

    /// <summary>
    /// Whether the layer gets input now.
    /// </summary>
    public static bool IsActive(string layerName)
    {
        string top = STACK.Count > 0 ? STACK[STACK.Count - 1] : "";
        return top == (layerName ?? "");
    }
}
