/*
 * An ObservableCollection that also indexes its items by a string id taken from a caller-supplied
 * extractor. The overridden insert, set, remove and clear hooks keep the dictionary in step with
 * the list, so every path that changes the list, including the base Add and Remove, updates both.
 * Range operations run item by item. When a batch reaches the size threshold, the per-item notices
 * are silenced and a single Reset notice is raised at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.Util.Collections
{
    public class KeyedObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// A batch of 25 or more items raises one Reset: adding 30 items gives one notice, while
        /// adding 10 gives ten.
        /// </summary>
        private const int MultiChangeSize = 25;

        private static readonly NotifyCollectionChangedEventArgs s_resetCollectionChanged =
            new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);

        private readonly Func<T, string> _idExtractor;
        private readonly Dictionary<string, T> _lookup;
        /// <summary>
        /// Set only during a large batch; while it is true, OnCollectionChanged drops every notice.
        /// </summary>
        private bool _blockCollectionChanges;

        public KeyedObservableCollection(Func<T, string> idExtractor)
        {
            _idExtractor = idExtractor;
            _lookup = new Dictionary<string, T>();
        }

        public T this[string key] => _lookup[key];

        public IEnumerable<string> Keys => _lookup.Keys;

        public bool TryGetValue(string id, out T value)
        {
            return _lookup.TryGetValue(id, out value);
        }

        public bool Contains(string id)
        {
            return _lookup.ContainsKey(id);
        }

        public void AddRange(IEnumerable<T> items)
        {
            RunMultiChange(items, Add);
        }

        public void RemoveRange(IEnumerable<T> items)
        {
            RunMultiChange(items, i => Remove(i));
        }

        public void RemoveRange(IEnumerable<string> ids)
        {
            RunMultiChange(ids, i => Remove(i));
        }

        protected override void InsertItem(int index, T item)
        {
            var id = _idExtractor(item);
            // Uses indexer assignment rather than Add, so an id that is already present is
            // overwritten instead of throwing.
            _lookup[id] = item;

            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, T item)
        {
            _lookup.Remove(_idExtractor(this[index]));
            var id = _idExtractor(item);
            _lookup[id] = item;

            base.SetItem(index, item);
        }

        /// <summary>
        /// Returns default when the id is absent; otherwise it removes through Remove(T), which
        /// finds the item by equality and then reaches RemoveItem.
        /// </summary>
        public new T Remove(string id)
        {
            if (!Contains(id))
            {
                return default;
            }

            var item = _lookup[id];
            Remove(item);
            return item;
        }

        protected override void RemoveItem(int index)
        {
            // Read before base.RemoveItem, because the id must come from the item still at that
            // index.
            var item = this[index];
            var id = _idExtractor(item);
            _lookup.Remove(id);

            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            _lookup.Clear();
            base.ClearItems();
        }

        private void RunMultiChange<TItem>(IEnumerable<TItem> items, Action<TItem> itemAction)
        {
            // A non-list sequence is enumerated once here and again by ForEach.
            var isMulti = IsMultiChange(items);
            _blockCollectionChanges = isMulti;
            try
            {
                items.ForEach(itemAction);
            }
            finally
            {
                _blockCollectionChanges = false;
                if (isMulti) OnCollectionChanged(s_resetCollectionChanged);
            }
        }

        private static bool IsMultiChange<TItem>(IEnumerable<TItem> items)
        {
            if (items is IList<TItem> itemsList)
                return itemsList.Count >= MultiChangeSize;

            var count = 0;
            using var e = items.GetEnumerator();
            while (e.MoveNext() && count < MultiChangeSize)
            {
                count++;
            }

            return count >= MultiChangeSize;
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!_blockCollectionChanges) base.OnCollectionChanged(e);
        }
    }
}
