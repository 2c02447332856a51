/*
 * Builds an IEqualityComparer from two delegates, for hash sets, dictionaries and LINQ distinct
 * operations, with no custom class needed.
 */
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Util.Comparisons
{
    public class GenericEqualityComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> _comparer;
        private readonly Func<T, int> _hashCode;

        /// <summary>
        /// Items that the comparer calls equal must get the same hash, or hashed lookups will miss
        /// them.
        /// </summary>
        public GenericEqualityComparer(Func<T, T, bool> comparer, Func<T, int> hashCode)
        {
            _comparer = comparer;
            _hashCode = hashCode;
        }

        public bool Equals(T x, T y)
        {
            return _comparer(x, y);
        }

        public int GetHashCode(T obj)
        {
            return _hashCode(obj);
        }
    }
}
