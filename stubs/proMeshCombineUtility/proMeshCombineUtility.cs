// Stands in for the proMeshCombineUtility mesh combiner; with nothing drawn, combining saves nothing and does nothing.
using UnityEngine;

/// <summary>Merges the meshes under an object into one to save draw calls; nothing is drawn here, so it leaves them as they are.</summary>
public class proMeshCombineUtility : MonoBehaviour
{
    /// <summary>Would combine the meshes under parent; does nothing.</summary>
    public void CombineCustomRuntime(GameObject parent, bool deleteOriginals, bool keepColliders)
    {
    }
}
