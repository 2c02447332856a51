/*
 * Adds entries only when the key differs from its type's default, which also skips value-type
 * defaults: a key of 0 in a Dictionary<int, string> is never added.
 */
namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class DictionaryExtensions
{
    public static void AddIfNonNull<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
    {
        if (EqualityComparer<TKey>.Default.Equals(key, default(TKey)))
        {
            return;
        }

        // The indexer overwrites an existing value, whereas TryAddIfNonNull keeps the first value
        // and returns false.
        dictionary[key] = value;
    }

    public static bool TryAddIfNonNull<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
    {
        if (EqualityComparer<TKey>.Default.Equals(key, default(TKey)))
        {
            return false;
        }

        return dictionary.TryAdd(key, value);
    }
}
