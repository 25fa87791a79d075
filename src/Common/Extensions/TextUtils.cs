using System;
using System.Globalization;

/// <summary>
/// Text helpers on strings and numbers. Global, since some callers import no Common namespace.
/// </summary>
public static class TextUtils
{
    /// <summary>
    /// string.Format with this text as the format.
    /// </summary>
    public static string FormatWith(this string format, params object[] args)
    {
        return string.Format(format, args);
    }

    /// <summary>
    /// Ordinal equality; a null text equals only null.
    /// </summary>
    public static bool EqualsString(this string text, string other)
    {
        return string.Equals(text, other, StringComparison.Ordinal);
    }

    /// <summary>
    /// The number with thousands separators, e.g. 25000 gives "25,000".
    /// </summary>
    public static string AsCommaSeparated(this int value)
    {
        return value.ToString("#,##0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The number with its sign and thousands separators, e.g. "+5", "-1,200"; zero gives "+0".
    /// </summary>
    public static string AsSignedText(this int value)
    {
        return value < 0 ? value.AsCommaSeparated() : "+" + value.AsCommaSeparated();
    }

    /// <summary>
    /// A 0..1 fraction as a whole percentage, e.g. 0.75 gives "75%".
    /// </summary>
    public static string ToPercentText(this float fraction)
    {
        return (int)Math.Round(fraction * 100) + "%";
    }

    /// <summary>
    /// The date and time in the current culture's format.
    /// </summary>
    public static string FormatDateToCurrentCulture(DateTime date)
    {
        return date.ToString(CultureInfo.CurrentCulture);
    }
}
