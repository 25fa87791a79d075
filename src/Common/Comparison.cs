using System;

/// <summary>
/// Float comparisons that treat values closer than EPSILON as equal. Non-generic and global so
/// that Comparison.X never binds to System.Comparison&lt;T&gt;.
/// </summary>
public static class Comparison
{
    /// <summary>
    /// The largest difference still taken as equal.
    /// </summary>
    public const float EPSILON = 0.0001f;

    /// <summary>
    /// True when a and b differ by less than EPSILON.
    /// </summary>
    public static bool TolerantEquals(float a, float b)
    {
        return Math.Abs(a - b) < EPSILON;
    }

    /// <summary>
    /// True when a is greater than b or tolerantly equal to it.
    /// </summary>
    public static bool TolerantGreaterThanOrEquals(float a, float b)
    {
        return a > b || TolerantEquals(a, b);
    }

    /// <summary>
    /// True when a is less than b or tolerantly equal to it.
    /// </summary>
    public static bool TolerantLesserThanOrEquals(float a, float b)
    {
        return a < b || TolerantEquals(a, b);
    }

    /// <summary>
    /// True when the value is tolerantly equal to zero.
    /// </summary>
    public static bool IsZero(this float value)
    {
        return TolerantEquals(value, 0.0f);
    }
}
