using UnityEngine;

/// <summary>
/// Calls the input process set by its owner once a frame, but only while its input layer is
/// active (see InputLayerUtils).
/// </summary>
public class InputProcessor : MonoBehaviour
{
    /// <summary>
    /// The layer this processor belongs to; empty for the base layer.
    /// </summary>
    [SerializeField]
    private string inputLayerName = "";

    private System.Action inputProcess;

    public void SetInputProcess(System.Action inputProcess)
    {
        this.inputProcess = inputProcess;
    }

    private void Update()
    {
        if (inputProcess != null && InputLayerUtils.IsActive(inputLayerName))
        {
            inputProcess();
        }
    }
}
