using UnityEngine;

/// <summary>
/// Something that takes input as part of an input layer, once registered.
/// </summary>
public class InputLayerElement : MonoBehaviour
{
    /// <summary>
    /// The layer this element belongs to; empty for the base layer.
    /// </summary>
    [SerializeField]
    private string inputLayerName = "";

    public bool Registered { get; set; }

    /// <summary>
    /// Whether the element takes input now: registered and its layer active.
    /// </summary>
    public bool IsActive
    {
        get { return Registered && InputLayerUtils.IsActive(inputLayerName); }
    }
}
