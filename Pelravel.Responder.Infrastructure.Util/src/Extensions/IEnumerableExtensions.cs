/*
 * Null-tolerant conversions and small helpers over sequences. Several of them return the input
 * instance itself, without copying, when it already has the requested type.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

namespace Pelravel.Responder.Infrastructure.Util.Extensions;

[DebuggerStepThrough]
public static class IEnumerableExtensions
{
    public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
    {
        foreach (T item in items)
        {
            action(item);
        }
    }

    public static IEnumerable<T> ToNonNull<T>(this IEnumerable<T>? items)
    {
        return items ?? new List<T>();
    }

    public static IEnumerable<T?> SelectNonNull<T>(this IEnumerable<T?> items)
    {
        return items.Where(x => x is not null);
    }

    public static List<T> ToNonNullList<T>(this IEnumerable<T>? items)
    {
        // An input that is already a List<T> is returned as is, so changing the result changes the
        // caller's list; any other sequence is copied.
        return items == null ? [] : items as List<T> ?? [.. items];
    }

    public static HashSet<T> ToNonNullSet<T>(this IEnumerable<T>? items)
    {
        // An existing HashSet keeps its own comparer. Other input is copied with the default
        // comparer, which drops duplicates.
        return items == null ? [] : items as HashSet<T> ?? [.. items];
    }

    public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T>? items)
    {
        return items == null ? [] : [.. items];
    }

    public static Dictionary<TKey, TValue> ToDictionaryIgnoreDuplicates<TKey, TValue>(this IEnumerable<TValue> values, Func<TValue, TKey> keySelector)
    {
        var dictionary = new Dictionary<TKey, TValue>();
        foreach (var value in values)
        {
            var key = keySelector(value);
            // TryAdd keeps the first value for each key and ignores later duplicates; a null key
            // still throws.
            dictionary.TryAdd(key, value);
        }

        return dictionary;
    }

    public static IEnumerable<T> Without<T>(this IEnumerable<T> items, params T[] exceptions)
    {
        // Except is a set operation, so duplicates also disappear: [1, 1, 2].Without(2) yields
        // [1].
        return items.Except(exceptions);
    }

    public static IEnumerable<T> WherePredicate<T>(this IEnumerable<T> items, Predicate<T> predicate)
    {
        return items.Where(x => predicate(x));
    }
}
