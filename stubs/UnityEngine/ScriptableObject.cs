// Stands in for the engine's ScriptableObject: a data asset (the start makes and fills them in code).
namespace UnityEngine
{
    /// <summary>Base of data assets.</summary>
    public class ScriptableObject : Object
    {
    }
}
