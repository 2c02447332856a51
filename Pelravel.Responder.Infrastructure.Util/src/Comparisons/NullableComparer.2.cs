/*
 * Orders nullable values with null first: Compare(null, 5) is -1, Compare(3, null) is 1, two nulls
 * give 0, and two values are compared with CompareTo.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Util.Comparisons
{
    public class NullableComparer<T> : IComparer<T?> where T : struct, System.IComparable<T>
    {
        public int Compare(T? x, T? y)
        {
            if (!x.HasValue && !y.HasValue)
            {
                return 0;
            }
            else if (x.HasValue && !y.HasValue)
            {
                return 1;
            }
            else if (y.HasValue && !x.HasValue)
            {
                return -1;
            }
            else
            {
                return x.Value.CompareTo(y.Value);
            }
        }
    }
}
