/*
 * Helpers that edit a DynamicData source cache in one batch, so subscribers see a single change
 * set per call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DynamicData;

namespace Pelravel.Responder.Infrastructure.Util.Collections
{
    public static class ObservableCacheExtensions
    {
        /// <summary>
        ///     Refreshes the item key. This is for when the keyselector returns a different value ie an item has moved to a new
        ///     group or now has a different value. We want to update the dictionary but don't want two items with the same value,
        ///     so we force the old key to be removed.
        /// </summary>
        public static void RefreshItemKey<TObject, TKey>(this ISourceCache<TObject, TKey> source, TKey oldKey,
            TObject item)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            source.Edit(
                updater =>
                {
                    var oldItem = updater.Lookup(oldKey);
                    // The old entry is removed only when it equals the given item; a different
                    // object stored under oldKey stays. AddOrUpdate then stores the item under the
                    // key that the cache's selector now gives it.
                    if (oldItem.HasValue && Equals(oldItem.Value, item)) updater.Remove(oldKey);

                    updater.AddOrUpdate(item);
                });
        }

        public static void AddRemoveOrUpdate<TObject, TKey>(this ISourceCache<TObject, TKey> source,
            IEnumerable<TObject> items, Action<TObject> updateAction)
        {
            source.Edit(
                s =>
                {
                    var itemList = items as List<TObject> ?? items.ToList();

                    // Takes a snapshot of the keys, then removes any key that no incoming item
                    // maps to: with cache keys 1, 2 and 3 and items keyed 2 and 4, keys 1 and 3
                    // are removed, then 2 and 4 are added or updated.
                    var keysToRemove = source.Keys.ToList().Where(key => !itemList.Any(x => Equals(source.KeySelector(x), key)));
                    foreach (var key in keysToRemove) s.Remove(key);

                    s.AddOrUpdate(itemList);
                });
        }
    }
}
