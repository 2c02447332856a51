/*
 * Builds an equality comparer from two delegates, letting collections and LINQ use custom equality
 * without a dedicated comparer class.
 */
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Util.Comparisons;

/// <summary>
/// Implementation of <see cref="IEqualityComparer{T}"/> using supplied
/// comparison and hash code delegates.
/// </summary>
/// <typeparam name="T">Type of object to compare</typeparam>
/// <remarks>
/// Creates an instance of <see cref="GenericEqualityComparer{T}"/>
/// </remarks>
/// <param name="comparer">Comparison delegate</param>
/// <param name="hashCode">Hash code delegate</param>
public class GenericEqualityComparer<T>(Func<T?, T?, bool> comparer, Func<T, int> hashCode) : IEqualityComparer<T>
{
    private readonly Func<T?, T?, bool> _comparer = comparer;

    /// <summary>
    /// Must return equal values for items that the comparison delegate treats as equal, or
    /// hash-based collections such as HashSet and Dictionary will miss matches.
    /// </summary>
    private readonly Func<T, int> _hashCode = hashCode;

    /// <summary>
    /// Compares two objects for equality.
    /// </summary>
    /// <param name="x">First object to compare</param>
    /// <param name="y">Second object to compare</param>
    public bool Equals(T? x, T? y)
    {
        // Both arguments may be null, so the comparison delegate has to handle nulls itself.
        return _comparer(x, y);
    }

    /// <summary>
    /// Returns the hash code for the specified object.
    /// </summary>
    /// <param name="obj">The object to get the hash code for</param>
    public int GetHashCode(T obj)
    {
        return _hashCode(obj);
    }
}
