/*
 * Adds an item to a list only when Contains finds no equal item, and returns whether the add
 * happened.
 */
namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class ListExtensions
{
    public static bool TryAdd<T>(this IList<T> list, T item)
    {
        if (list.Contains(item)) return false;
        list.Add(item);
        return true;
    }
}
