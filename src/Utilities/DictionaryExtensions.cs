/*
 * Dictionary lookups that give a fallback instead of throwing for a missing key.
 */
using System.Collections.Generic;

namespace Utilities
{
    public static class DictionaryExtensions
    {
        public static TValue GetOrDefaultValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
            => GetOrFallback(dictionary, key, default(TValue));

        public static TValue GetOrFallback<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue fallback)
            => dictionary.TryGetValue(key, out var value) ? value : fallback;
    }
}
