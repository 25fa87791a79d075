using System.Collections.Generic;

/// <summary>
/// Dictionary lookups that give default instead of throwing. Global, since some callers import
/// no Common namespace.
/// </summary>
public static class DictionaryExtensions
{
    /// <summary>
    /// The value under the key, or default (null for references) when there is none.
    /// </summary>
    public static V Find<K, V>(this Dictionary<K, V> dictionary, K key)
    {
        V value;
        dictionary.TryGetValue(key, out value);
        return value;
    }
}
