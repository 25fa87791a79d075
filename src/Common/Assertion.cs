using System;

/// <summary>
/// The checks the game makes on its own state. A failed check is logged with its message and
/// context and then thrown as an AssertionException, so the failure stops the caller at once.
/// </summary>
public static class Assertion
{
    /// <summary>
    /// Fails when the expression is false.
    /// </summary>
    public static void Assert(bool expression)
    {
        Assert(expression, "Assertion failed.", null);
    }

    /// <summary>
    /// Fails with the message when the expression is false.
    /// </summary>
    public static void Assert(bool expression, string message)
    {
        Assert(expression, message, null);
    }

    /// <summary>
    /// Fails when the expression is false, naming the object it concerns.
    /// </summary>
    public static void Assert(bool expression, UnityEngine.Object context)
    {
        Assert(expression, "Assertion failed.", context);
    }

    /// <summary>
    /// Fails with the message when the expression is false, naming the object it concerns.
    /// </summary>
    public static void Assert(bool expression, string message, UnityEngine.Object context)
    {
        if (expression)
        {
            return;
        }

        string text = context == null ? message : message + " (" + context.name + ")";
        UnityEngine.Debug.LogError(text, context);
        throw new AssertionException(text);
    }

    /// <summary>
    /// Fails when the pointer is null.
    /// </summary>
    public static void AssertNotNull(object pointer)
    {
        Assert(pointer != null, "Unexpected null.", null);
    }

    /// <summary>
    /// Fails with the name when the pointer is null.
    /// </summary>
    public static void AssertNotNull(object pointer, string name)
    {
        Assert(pointer != null, "Unexpected null: " + name, null);
    }

    /// <summary>
    /// Fails when the pointer is null, naming the object it concerns.
    /// </summary>
    public static void AssertNotNull(object pointer, UnityEngine.Object context)
    {
        Assert(pointer != null, "Unexpected null.", context);
    }

    /// <summary>
    /// Fails with the name when the pointer is null, naming the object it concerns.
    /// </summary>
    public static void AssertNotNull(object pointer, string name, UnityEngine.Object context)
    {
        Assert(pointer != null, "Unexpected null: " + name, context);
    }

    /// <summary>
    /// Fails when the text is null or empty.
    /// </summary>
    public static void AssertNotEmpty(string text)
    {
        Assert(!string.IsNullOrEmpty(text), "Unexpected empty string.", null);
    }

    /// <summary>
    /// Fails with the name when the text is null or empty.
    /// </summary>
    public static void AssertNotEmpty(string text, string name)
    {
        Assert(!string.IsNullOrEmpty(text), "Unexpected empty string: " + name, null);
    }

    /// <summary>
    /// Fails when the text is null or empty, naming the object it concerns.
    /// </summary>
    public static void AssertNotEmpty(string text, UnityEngine.Object context)
    {
        Assert(!string.IsNullOrEmpty(text), "Unexpected empty string.", context);
    }
}

/// <summary>
/// Thrown by a failed Assertion check.
/// </summary>
public class AssertionException : Exception
{
    /// <summary>
    /// Carries the failed check's message.
    /// </summary>
    public AssertionException(string message) : base(message)
    {
    }
}
