/*
 * Keeps an ObservableCollection in step with an incoming ordered sequence, with a private lookup
 * for finding items by string id. Every insert, replace, remove and clear goes through the
 * overridden hooks, which keeps the lookup aligned with the list. CreateUpdateRemove creates,
 * updates, removes and then moves items, so bound views see those individual changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace Pelravel.Responder.Infrastructure.Util.Collections
{
	public class OrderedObservableCollection<T> : ObservableCollection<T>
	{
		/// <summary>
		/// Holds one item per id; two items with the same id both stay in the list, but only the
		/// later one is kept here.
		/// </summary>
		private readonly Dictionary<string, T> _itemLookup;
		private readonly Func<T, string> _idExtractor;
		private readonly ILogger _logger;

		public OrderedObservableCollection(Func<T, string> idFunc) : this(NullLogger.Instance, idFunc)
		{
		}

		public OrderedObservableCollection(ILogger logger, Func<T, string> idFunc)
		{
			_logger = logger;
			_idExtractor = idFunc;
			_itemLookup = [];
		}

		public void CreateUpdateRemove<TItem>(
			IEnumerable<TItem> items,
			Func<TItem, string> itemIdExtractor,
			Func<TItem, T> createFunc,
			Action<TItem, T> updateFunc = null,
			Action<T> removeFunc = null)
		{
			// Any exception is logged and swallowed, so the collection can be left part-way
			// through an update.
			try
			{
				var itemOrder = new Dictionary<string, int>();
				var order = 0;

				foreach (var item in items)
				{
					var id = itemIdExtractor(item);
					T itemViewModel;
					if (!ContainsKey(id))
					{
						itemViewModel = createFunc(item);
						// New items are appended through Add, which reaches InsertItem and
						// registers the id.
						Add(itemViewModel);
					}
					else
					{
						itemViewModel = _itemLookup[id];
						updateFunc?.Invoke(item, itemViewModel);
					}

					itemOrder[id] = order++;
				}

				// The missing ids are copied to a list because Remove changes _itemLookup during
				// the loop.
				foreach (var id in _itemLookup.Keys.Where(x => !itemOrder.ContainsKey(x)).ToList())
				{
					Remove(id, removeFunc);
				}

				// Sort the values
				foreach (var (id, index) in itemOrder)
				{
					// Example: with [A,B,C] and incoming C,A,D, D is appended and B removed,
					// leaving [A,C,D]; moving C from index 1 to 0 then gives [C,A,D].
					var itemViewModel = _itemLookup[id];
					var oldIndex = IndexOf(itemViewModel);
					if (!Equals(oldIndex, index))
					{
						Move(oldIndex, index);
					}
				}
			}
			catch (Exception e)
			{
				_logger?.LogError(e, "Error updating ordered collection");
			}
		}

		private void Remove(string id, Action<T> removeFunc)
		{
			var removedVm = _itemLookup[id];
			_itemLookup.Remove(id);
			// The lookup entry is already gone here, so the base removal is called directly.
			base.RemoveItem(IndexOf(removedVm));

			var removedVmId = _idExtractor(removedVm);
			// removeFunc runs only when no item remains registered under the removed item's own
			// id.
			if (!_itemLookup.ContainsKey(removedVmId))
			{
				removeFunc?.Invoke(removedVm);
			}
		}

		protected override void SetItem(int index, T item)
		{
			if (index < Count)
			{
				var itemAtIndex = this[index];
				var itemAtIndexId = _idExtractor(itemAtIndex);
				_itemLookup.Remove(itemAtIndexId);
			}

			var itemId = _idExtractor(item);
			_itemLookup[itemId] = item;
			base.SetItem(index, item);
		}

		protected override void InsertItem(int index, T item)
		{
			var id = _idExtractor(item);
			_itemLookup[id] = item;
			base.InsertItem(index, item);
		}

		protected override void RemoveItem(int index)
		{
			var item = this[index];
			var id = _idExtractor(item);

			_itemLookup.Remove(id);
			base.RemoveItem(index);
		}

		protected override void ClearItems()
		{
			_itemLookup.Clear();
			base.ClearItems();
		}

		public bool ContainsKey(string key)
		{
			return _itemLookup.ContainsKey(key);
		}

		public T this[string id] => _itemLookup[id];

		/// <summary>
		/// Returns false and raises nothing when the value is unchanged; otherwise it stores the
		/// value and raises PropertyChanged for a derived collection's own property.
		/// </summary>
		protected bool SetProperty<TProp>(ref TProp storage, TProp value, [CallerMemberName] string propertyName = null)
		{
			if (EqualityComparer<TProp>.Default.Equals(storage, value))
			{
				return false;
			}

			storage = value;
			RaisePropertyChanged(propertyName);
			return true;
		}

		protected void RaisePropertyChanged(string propertyName)
		{
			OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
	}
}
