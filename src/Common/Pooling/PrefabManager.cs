using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out instances of its prefabs by prefab name, reusing recycled ones. A recycled
/// instance keeps the state of its last use; callers place and reset what they request.
/// </summary>
public class PrefabManager : MonoBehaviour
{
    /// <summary>
    /// The prefabs, requested by their GameObject name.
    /// </summary>
    [SerializeField]
    private GameObject[] prefabs = new GameObject[0];

    private readonly Dictionary<string, Stack<SwarmItem>> inactiveMap = new Dictionary<string, Stack<SwarmItem>>();

    /// <summary>
    /// An active instance of the named prefab: a recycled one if any, else a new one made under
    /// this object and named like the prefab.
    /// </summary>
    public GameObject Request(string prefabName)
    {
        Stack<SwarmItem> inactive = ResolveInactive(prefabName);
        if (inactive.Count > 0)
        {
            GameObject reused = inactive.Pop().gameObject;
            reused.SetActive(true);
            return reused;
        }

        GameObject prefab = FindPrefab(prefabName);
        Assertion.AssertNotNull(prefab, "No prefab named " + prefabName);
        GameObject instance = Instantiate(prefab, transform);
        instance.name = prefabName;
        instance.SetActive(true);
        SwarmItem swarm = instance.GetComponent<SwarmItem>();
        if (swarm == null)
        {
            swarm = instance.AddComponent<SwarmItem>();
        }
        swarm.Init(this, prefabName);
        return instance;
    }

    /// <summary>
    /// Deactivates the item, puts it back under this object and keeps it for a later request.
    /// </summary>
    internal void Recycle(SwarmItem item, string prefabName)
    {
        item.gameObject.SetActive(false);
        item.transform.SetParent(transform);
        ResolveInactive(prefabName).Push(item);
    }

    private GameObject FindPrefab(string prefabName)
    {
        for (int i = 0; i < prefabs.Length; ++i)
        {
            if (prefabs[i].name == prefabName)
            {
                return prefabs[i];
            }
        }
        return null;
    }

    private Stack<SwarmItem> ResolveInactive(string prefabName)
    {
        Stack<SwarmItem> inactive;
        if (!inactiveMap.TryGetValue(prefabName, out inactive))
        {
            inactive = new Stack<SwarmItem>();
            inactiveMap[prefabName] = inactive;
        }
        return inactive;
    }
}
