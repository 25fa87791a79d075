using UnityEngine;

/// <summary>
/// Shared vectors and tolerant vector comparisons. Global, since some callers import no Common
/// namespace.
/// </summary>
public static class VectorUtils
{
    /// <summary>
    /// (0, 0, 0).
    /// </summary>
    public static readonly Vector3 ZERO = new Vector3(0, 0, 0);

    /// <summary>
    /// (1, 1, 1).
    /// </summary>
    public static readonly Vector3 ONE = new Vector3(1, 1, 1);

    /// <summary>
    /// True when every component is tolerantly equal.
    /// </summary>
    public static bool Equals(Vector3 a, Vector3 b)
    {
        return Comparison.TolerantEquals(a.x, b.x) && Comparison.TolerantEquals(a.y, b.y) && Comparison.TolerantEquals(a.z, b.z);
    }

    /// <summary>
    /// True when both components are tolerantly equal.
    /// </summary>
    public static bool Equals(Vector2 a, Vector2 b)
    {
        return Comparison.TolerantEquals(a.x, b.x) && Comparison.TolerantEquals(a.y, b.y);
    }
}
