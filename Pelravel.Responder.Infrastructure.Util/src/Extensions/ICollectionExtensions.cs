/*
 * Compares two collections as multisets, ignoring order but counting repeats, with item equality
 * taken from T's default comparer. Counts from the first collection are tallied in a dictionary
 * and the second collection decrements them. Nulls are kept in a separate counter because they
 * cannot be dictionary keys.
 */
using System.Diagnostics;
using System.Linq;

namespace Pelravel.Responder.Infrastructure.Util.Extensions;

[DebuggerStepThrough]
public static class ICollectionExtensions
{
    public static bool AreContentsEqual<T>(this ICollection<T> list, ICollection<T> other, bool treatNullAsEmpty = false)
    {
        if (list == null)
        {
            // With treatNullAsEmpty, a null collection equals an empty one; otherwise it equals
            // only another null.
            return treatNullAsEmpty ? other == null || other.Count == 0 : other == null;
        }

        // this is not null from here

        if (other == null)
        {
            return treatNullAsEmpty && list.Count == 0;
        }

        // both are not null from here

        if (list.Count != other.Count)
        {
            return false;
        }

        // object.Equals catches the same instance, or a collection type that overrides Equals,
        // without any counting.
        if (Equals(list, other))
        {
            return true;
        }

        // both collections have the same count from here
        var counts = CreateUniqueItemCount(list, out int nullCount);

        DecrementUniqueItemCount(counts, other, ref nullCount);

        if (nullCount == 0)
        {
            // Equal counts plus tallies that are all zero prove a match. For [a, a, b] against [a,
            // b, b], the tallies end as a=1 and b=-1, so the result is false.
            return counts.Values.All(x => x == 0);
        }

        return false;
    }

    private static Dictionary<T, int> CreateUniqueItemCount<T>(ICollection<T> items, out int nullCount)
    {
        var counts = new Dictionary<T, int>();
        nullCount = 0;

        foreach (var item in items)
        {
            if (item == null)
            {
                nullCount++;
                continue;
            }

            if (counts.TryGetValue(item, out int currentCount))
            {
                counts[item] = currentCount + 1;
            }
            else
            {
                counts[item] = 1;
            }
        }
        return counts;
    }

    private static void DecrementUniqueItemCount<T>(Dictionary<T, int> counts, ICollection<T> other, ref int nullCount)
    {
        foreach (var item in other)
        {
            if (item == null)
            {
                nullCount--;
                continue;
            }

            if (counts.TryGetValue(item, out int currentCount))
            {
                counts[item] = currentCount - 1;
            }
            else
            {
                // Setting 1 leaves a non-zero tally for an item the first collection lacks, so the
                // final all-zero check fails.
                counts[item] = 1; // item doesn't exist in first list
            }
        }
    }
}
