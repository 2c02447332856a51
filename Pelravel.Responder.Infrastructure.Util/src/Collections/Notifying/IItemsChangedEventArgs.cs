/*
 * Describes one change as the collections of items added and removed.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Util.Collections.Notifying
{
    public interface IItemsChangedEventArgs<out T>
    {
        IReadOnlyCollection<T> Added { get; }

        IReadOnlyCollection<T> Removed { get; }
    }
}
