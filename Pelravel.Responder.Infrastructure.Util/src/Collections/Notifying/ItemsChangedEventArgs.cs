/*
 * Carries the keys or values added and removed in one change; the write-only AddedItem and
 * RemovedItem setters wrap a single item in a one-element array.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Util.Collections.Notifying
{
    public class ItemsChangedEventArgs<T> : IItemsChangedEventArgs<T>
    {
        public IReadOnlyCollection<T> Added { get; set; }
        public IReadOnlyCollection<T> Removed { get; set; }

        public T AddedItem
        {
            set => Added = new[] { value };
        }

        public T RemovedItem
        {
            set => Removed = new[] { value };
        }
    }
}
