/*
 * Counts references per key and keeps only keys whose count is above zero, so a missing key reads
 * as 0 and the dictionary does not fill with zeros.
 */
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Collection;

public class ReferenceCounts<TKey>
{
    private readonly Dictionary<TKey, int> _counts = new();

    public int Get(TKey key)
    {
        return _counts.TryGetValue(key, out var count) ? count : 0;
    }

    public bool IsReferenced(TKey key) => Get(key) > 0;

    public int Increment(TKey key)
    {
        return _counts[key] = Get(key) + 1;
    }

    public int Decrement(TKey key)
    {
        var count = Get(key) - 1;
        // Counts never go negative: for example, a count of 1 goes to 0 and the key is removed,
        // while a further decrement throws.
        if (count < 0)
            throw new InvalidOperationException($"Attempting to remove reference to unreferenced key: {key}");

        if (count == 0)
            _counts.Remove(key);
        else
            _counts[key] = count;

        return count;
    }

    public void Clear() => _counts.Clear();
}
