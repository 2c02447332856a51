/*
 * Compares two collections as multisets: the same elements with the same number of occurrences, in
 * any order. AreContentsEqual first settles the null, count and reference cases. It then tallies
 * each item of the first collection and decrements the tally with the second. Nulls go into a
 * separate counter because dictionary keys cannot be null. The contents are equal only when every
 * count and the null counter end at zero.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Pelravel.Responder.Infrastructure.Util.Extensions;

[DebuggerStepThrough]
public static class ICollectionExtensions
{
    /// <summary>
    /// Given two lists, determine if the contents of the lists are equal, where the equality comparison uses the default equality comparer for <typeparamref name="T" />.
    /// </summary>
    /// <typeparam name="T">The type of the list elements.</typeparam>
    /// <param name="list">The first list.</param>
    /// <param name="other">The second list.</param>
    /// <param name="treatNullAsEmpty">If <see langword="true" />, then a <see langword="null" /> list will be treated as an empty list; if <see langword="false" />, then a <see langword="null" /> list will be considered unequal to a non-<see langword="null" /> list in this method.</param>
    /// <returns>An indication of whether the contents of the two lists are equal.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool AreContentsEqual<T>(this ICollection<T>? list, ICollection<T>? other, bool treatNullAsEmpty = false)
    {
        if (list is null)
        {
            if (!treatNullAsEmpty)
            {
                return other is null;
            }

            // With treatNullAsEmpty, null equals null or an empty collection: (null, []) gives
            // true, but (null, [1]) gives false.
            return other is null || other.Count == 0;
        }

        if (other is null)
        {
            return treatNullAsEmpty && list.Count == 0;
        }

        // Equal counts are required before tallying, so an item missing from the second collection
        // always shows up as a leftover nonzero count.
        if (list.Count != other.Count)
        {
            return false;
        }

        // This is the collection's own Equals, which is reference equality for List<T> and arrays,
        // so passing the same instance twice returns without counting.
        if (list.Equals(other))
        {
            return true;
        }

        var counts = CreateUniqueItemCount(list, out int nullCount);
        DecrementUniqueItemCount(counts, other, ref nullCount);
        // Example: [a, a, b] against [a, b, b] tallies a:2 b:1, and decrementing leaves a:1 b:-1,
        // so the result is false.
        return nullCount == 0 && counts.Values.All(x => x == 0);
    }

    private static Dictionary<T, int> CreateUniqueItemCount<T>(ICollection<T> items, out int nullCount)
    {
        var result = new Dictionary<T, int>();
        nullCount = 0;

        foreach (var item in items)
        {
            if (item is null)
            {
                nullCount += 1;
            }
            else
            {
                // Items are grouped by T's default equality comparer, so equal but distinct
                // objects share one count.
                if (result.TryGetValue(item, out int count))
                {
                    result[item] = count + 1;
                }
                else
                {
                    result[item] = 1;
                }
            }
        }

        return result;
    }

    private static void DecrementUniqueItemCount<T>(Dictionary<T, int> counts, ICollection<T> other, ref int nullCount)
    {
        foreach (var item in other)
        {
            if (item is null)
            {
                nullCount -= 1;
            }
            else
            {
                if (counts.TryGetValue(item, out int count))
                {
                    counts[item] = count - 1;
                }
                else
                {
                    // An item absent from the first collection is stored as 1 rather than -1; any
                    // nonzero count fails the All check, so the sign does not matter.
                    counts[item] = 1;
                }
            }
        }
    }
}
