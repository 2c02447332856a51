/*
 * LINQ-style helpers that turn possibly null sequences into empty ones, drop nulls, and build
 * lists, observable collections and dictionaries. Several return the input itself rather than a
 * copy when its type already fits, so the result may be the caller's own instance.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Pelravel.Responder.Infrastructure.Util.Extensions;

[DebuggerStepThrough]
public static class IEnumerableExtensions
{
    /// <summary>
    /// Runs eagerly and stops at the first exception the action throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
    {
        foreach (var item in items)
        {
            action(item);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static IEnumerable<T> ToNonNull<T>(this IEnumerable<T>? items)
    {
        // A non-null input is returned as is, not copied, and stays lazily enumerated.
        return items ?? new List<T>();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static IEnumerable<T> SelectNonNull<T>(this IEnumerable<T?> items)
    {
        // The null-forgiving operator only changes the static type; Where stays lazy and re-runs
        // on each enumeration.
        return items.Where(x => x is not null)!;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static List<T> ToNonNullList<T>(this IEnumerable<T>? items)
    {
        if (items == null) return new List<T>();

        // An input that already is a List<T> comes back as the same instance, so adding to the
        // result changes the source; other sequences are copied by ToList.
        return items as List<T> ?? items.ToList();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T>? items)
    {
        return items == null ? new ObservableCollection<T>() : new ObservableCollection<T>(items);
    }

    public static Dictionary<TKey, TValue> ToDictionaryIgnoreDuplicates<TKey, TValue>(this IEnumerable<TValue> values, Func<TValue, TKey> keySelector)
        where TKey : notnull
    {
        // The first value seen for a key wins. For "ab" and "ac" keyed by their first letter, 'a'
        // maps to "ab".
        Dictionary<TKey, TValue> results = new();
        foreach (var value in values)
        {
            // ReSharper disable once PossibleNullReferenceException
            var key = keySelector(value);

            // TryAdd will never throw (it will fail silently if the key already exists) so no need to catch an exception
            results.TryAdd(key, value);
        }

        return results;
    }

    public static IEnumerable<T> Without<T>(this IEnumerable<T> items, params T[] exceptions)
    {
        // Except uses default equality and also removes duplicates, so [1, 1, 2].Without(2) yields
        // just 1.
        return items.Except(exceptions);
    }
}
