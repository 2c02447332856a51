/*
 * Counts references per key in a dictionary. Absent keys count as zero, and a key is removed when
 * its count falls back to zero, so only referenced keys are stored.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models.Collection;

public class ReferenceCounts<TKey>
{
    private readonly Dictionary<TKey, int> _counts = new();
    
    public int Get(TKey key)
    {
        return _counts.TryGetValue(key, out var value) ? value : 0;
    }

    public bool IsReferenced(TKey key) => Get(key) > 0;
    
    /// <summary>
    /// Returns the new count; for example, an absent key goes to 1.
    /// </summary>
    public int Increment(TKey key) => _counts[key] = Get(key) + 1;

    /// <summary>
    /// An absent key throws rather than going negative. For example, a count of 2 stores 1, while a
    /// count of 1 removes the key and returns 0.
    /// </summary>
    public int Decrement(TKey key)
    {
        var count = Get(key) - 1;
        if (count < 0)
        {
            throw new InvalidOperationException($"Attempting to remove reference to unreferenced key: {key}");
        }

        if (count == 0)
        {
            _counts.Remove(key);
        }
        else
        {
            _counts[key] = count;    
        }

        return count;
    }

    public void Clear()
    {
        _counts.Clear();
    }
}
