/*
 * Holds an ordered, read-only list of items plus a string id lookup, rebuilt from an incoming
 * sequence without raising change notifications. Both bulk methods build a fresh list and lookup,
 * reuse and update known ids, create the rest and then swap the new ones in. CreateUpdateOrRemove
 * drops items missing from the input, while CreateOrUpdate keeps them near their old position.
 * Add, Insert and Remove edit the current list and lookup directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Infrastructure.Util.Collections
{
	public class OrderedReadOnlyList<T> : IReadOnlyList<T>
	{
		private List<T> _items;
		private Dictionary<string, T> _itemLookup;
		private readonly Func<T, string> _idExtractor;

		public OrderedReadOnlyList(Func<T, string> idFunc)
		{
			_idExtractor = idFunc;
			_items = [];
			_itemLookup = [];
		}

		public void CreateUpdateOrRemove<TItem>(
			IEnumerable<TItem> items,
			Func<TItem, string> itemIdExtractor,
			Func<TItem, T> createFunc,
			Action<TItem, T> updateFunc,
			Action<T> removeFunc)
		{
			var newItems = new List<T>();
			var newLookup = new Dictionary<string, T>();

			// The private CreateOrUpdate still reads the old _itemLookup, so existing ids are
			// found before the swap below.
			CreateOrUpdate(items, itemIdExtractor, createFunc, updateFunc, newItems, newLookup);

			foreach (var id in _itemLookup.Keys.Where(x => !newLookup.ContainsKey(x)).ToList())
			{
				// The old list and lookup edited here are replaced right after, so only
				// removeFunc's effect outlasts this loop.
				Remove(id, removeFunc);
			}

			_items = newItems;
			_itemLookup = newLookup;
		}

		public void CreateOrUpdate<TItem>(
			IEnumerable<TItem> items,
			Func<TItem, string> itemIdExtractor,
			Func<TItem, T> createFunc,
			Action<TItem, T> updateFunc)
		{
			var newItems = new List<T>();
			var newLookup = new Dictionary<string, T>();

			CreateOrUpdate(items, itemIdExtractor, createFunc, updateFunc, newItems, newLookup);

			foreach (var id in _itemLookup.Keys.Where(x => !newLookup.ContainsKey(x)).ToList())
			{
				var removedItem = _itemLookup[id];
				// A kept item goes back at its old index, capped at the new length. For example,
				// old [A,B,C] with input C,A gives [C,A]; B, at old index 1, is inserted at 1,
				// giving [C,B,A].
				var index = Math.Min(_items.IndexOf(removedItem), newItems.Count);
				newItems.Insert(index, removedItem);
				newLookup[id] = removedItem;
			}

			_items = newItems;
			_itemLookup = newLookup;
		}

		private void CreateOrUpdate<TItem>(
			IEnumerable<TItem> items,
			Func<TItem, string> itemIdExtractor,
			Func<TItem, T> createFunc,
			Action<TItem, T> updateFunc,
			List<T> orderedItems,
			Dictionary<string, T> orderedItemLookup)
		{
			foreach (var item in items)
			{
				var id = itemIdExtractor(item);
				T itemViewModel;
				// A null or unknown id creates a new item, and its key then comes from the created
				// item itself through _idExtractor.
				if (id == null || !ContainsKey(id))
				{
					itemViewModel = createFunc(item);
					id = _idExtractor(itemViewModel);
				}
				else
				{
					itemViewModel = _itemLookup[id];
					updateFunc?.Invoke(item, itemViewModel);
				}

				orderedItems.Add(itemViewModel);
				orderedItemLookup[id] = itemViewModel;
			}
		}

		public void Add(T item)
		{
			Insert(Count, item);
		}

		public void Insert(int index, T item)
		{
			// An existing entry with the same id is overwritten in the lookup, while both items
			// stay in the list.
			var id = _idExtractor(item);
			_itemLookup[id] = item;
			_items.Insert(index, item);
		}

		public void Remove(T item)
		{
			var id = _idExtractor(item);
			Remove(id);
		}

		public void RemoveAt(int index)
		{
			Remove(_items[index]);
		}

		private void Remove(string id, Action<T> removeFunc)
		{
			var removedVm = _itemLookup[id];
			Remove(id);

			var removedVmId = _idExtractor(removedVm);
			if (!_itemLookup.ContainsKey(removedVmId))
			{
				removeFunc?.Invoke(removedVm);
			}
		}

		public void Remove(string id)
		{
			// Unknown ids are ignored.
			if (_itemLookup.ContainsKey(id))
			{
				var removedVm = _itemLookup[id];
				_itemLookup.Remove(id);
				_items.Remove(removedVm);
			}
		}

		public bool ContainsKey(string key)
		{
			return _itemLookup.ContainsKey(key);
		}
		
		public IEnumerator<T> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public int Count => _items.Count;
		public T this[int index] => _items[index];
		public T this[string id] => _itemLookup[id];
	}
}
