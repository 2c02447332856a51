/*
 * Orders nullable value types with nulls before all values and two nulls equal, and defers to the
 * type's own comparison otherwise.
 */
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Util.Comparisons;

/// <summary>
/// <see cref="IComparer{T}"/> implementation for nullable types.
/// </summary>
/// <typeparam name="T">Type of object to compare</typeparam>
public class NullableComparer<T> : IComparer<T?> where T : struct, IComparable<T>
{
    /// <summary>
    /// Compares two nullable values. A null value is considered minimal
    /// and less than every non-null value.
    /// </summary>
    /// <param name="x">First object to compare</param>
    /// <param name="y">Second object to compare</param>
    public int Compare(T? x, T? y)
    {
        if (!x.HasValue && !y.HasValue)
        {
            return 0;
        }

        if (x.HasValue && !y.HasValue)
        {
            return 1;
        }

        if (y.HasValue && !x.HasValue)
        {
            return -1;
        }

        // Both have values here; e.g. Compare(null, 5) returned -1 above, while Compare(3, 5)
        // reaches this line and yields a negative result.
        return x!.Value.CompareTo(y!.Value);
    }
}
