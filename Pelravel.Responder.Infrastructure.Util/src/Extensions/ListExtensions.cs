/*
 * List helpers for adding an item only when it is absent, and for stepping cyclically from a
 * current item.
 */
using DynamicData;
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class ListExtensions
{
    public static bool TryAdd<T>(this IList<T> list, T item)
    {
        if (!list.Contains(item))
        {
            list.Add(item);
            return true;
        }

        return false;
    }

    public static T? RoundRobinSelection<T>(this IReadOnlyList<T?>? list, T? currentItem, ListMoveDirection direction) where T : class
    {
        if (list == null || list.Count == 0)
        {
            return null;
        }

        int listDirection = (int)direction;
        // A current item that is null or not found counts as index 0. With 3 items, index 2 plus a
        // direction of 1 wraps to (2 + 1) % 3 = 0.
        int index = ( ( currentItem != null ? Math.Max(0, list.IndexOf(currentItem)) : 0 ) + listDirection ) % list.Count;
        if (index >= 0)
        {
            return list[index];
        }
        else
        {
            // C# remainders keep the sign, so stepping back from index 0 gives -1, and the last
            // item is chosen instead.
            return list[list.Count - 1];
        }
    }
}
