/*
 * Carries the items added and removed by a change, plus a flag for whole-collection resets; null
 * lists become empty lists, so consumers can enumerate both without null checks.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Util.Collections
{
    public class CollectionChangedEventArgs<T>
    {
        private readonly IEnumerable<T> _newItems;
        private readonly IEnumerable<T> _oldItems;
        private readonly bool _reset;

        public IEnumerable<T> NewItems => _newItems;

        public IEnumerable<T> OldItems => _oldItems;

        public bool Reset => _reset;

        public CollectionChangedEventArgs(IEnumerable<T> newItems, IEnumerable<T> oldItems, bool reset = false)
        {
            _reset = reset;
            _newItems = newItems ?? new List<T>();
            _oldItems = oldItems ?? new List<T>();
        }
    }
}
