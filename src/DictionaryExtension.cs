/*
 * Adds TryGet, which returns the value for a key, or the default of Tvalue when the key is absent.
 */
using System.Collections.Generic;

/// <summary>
/// Extension for Dictionary.
/// </summary>
public static class DictionaryExtension
{
    public static Tvalue TryGet<Tkey, Tvalue>(this Dictionary<Tkey, Tvalue> dict, Tkey key)
    {
        Tvalue value;
        dict.TryGetValue(key, out value);
        return value;
    }
}
