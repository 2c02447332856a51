/*
 * Counts references per key. A missing key counts as zero, and a key is dropped once its count
 * falls to zero, so only referenced keys are stored.
 */
using System.Diagnostics.CodeAnalysis;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Collection;

[ExcludeFromCodeCoverage]
public class ReferenceCounts<TKey>
{
    private readonly Dictionary<TKey, int> _counts = new();

    public int Get(TKey key)
    {
        return _counts.TryGetValue(key, out var refs) ? refs : 0;
    }

    public bool IsReferenced(TKey key)
    {
        return Get(key) > 0;
    }

    public int Increment(TKey key)
    {
        return _counts[key] = Get(key) + 1;
    }

    public int Decrement(TKey key)
    {
        var refCount = Get(key) - 1;

        // Going below zero throws instead of storing a negative count. For example, a key at 1 is
        // removed, and a further decrement throws.
        if (refCount < 0)
            throw new InvalidOperationException($"Attempting to remove reference to unreferenced key: {key}");

        if (refCount == 0)
            _counts.Remove(key);
        else
            _counts[key] = refCount;

        return refCount;
    }

    public void Clear() => _counts.Clear();
}
