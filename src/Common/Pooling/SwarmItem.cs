using UnityEngine;

/// <summary>
/// Marks an instance made by a PrefabManager; Recycle gives it back to that manager.
/// </summary>
public class SwarmItem : MonoBehaviour
{
    private PrefabManager manager;
    private string prefabName;

    internal void Init(PrefabManager manager, string prefabName)
    {
        this.manager = manager;
        this.prefabName = prefabName;
    }

    /// <summary>
    /// Deactivates the object and returns it to the pool it came from.
    /// </summary>
    public void Recycle()
    {
        Assertion.AssertNotNull(manager, "Not made by a PrefabManager: " + name);
        manager.Recycle(this, prefabName);
    }
}
