/*
 * Adds change events to a locking dictionary. Every mutating override runs under SyncLock, makes
 * the base change and then raises KeysChanged followed by ValuesChanged with matching added or
 * removed items. Handlers run synchronously on the mutating thread while the lock is still held.
 * Subscribing and unsubscribing take the same lock, so a snapshot taken together with a
 * subscription cannot interleave with a change.
 */
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Util.Collections.Notifying
{
    public class NotifyingDictionary<TKey, TValue> : LockingWrappingDictionary<TKey, TValue>, INotifyingDictionary<TKey, TValue>
    {
        public event Action<IItemsChangedEventArgs<TKey>> KeysChanged;
        public event Action<IItemsChangedEventArgs<TValue>> ValuesChanged;

        public IReadOnlyCollection<TValue> GetValuesAndSubscribeToChanges(Action<IItemsChangedEventArgs<TValue>> eventHandler)
        {
            // The values are copied and the handler attached under one lock. As a result, every
            // change made through these overrides after the snapshot reaches the handler, and no
            // earlier change does.
            lock (SyncLock)
            {
                var values = new List<TValue>(Values);
                ValuesChanged += eventHandler;
                return values;
            }
        }

        public IReadOnlyCollection<TValue> GetValues()
        {
            lock (SyncLock)
            {
                return new List<TValue>(Values);
            }
        }

        public void SubscribeToValueChanges(Action<IItemsChangedEventArgs<TValue>> eventHandler)
        {
            lock (SyncLock)
            {
                ValuesChanged += eventHandler;
            }
        }

        public void UnsubscribeToValueChanges(Action<IItemsChangedEventArgs<TValue>> eventHandler)
        {
            lock (SyncLock)
            {
                ValuesChanged -= eventHandler;
            }
        }

        public void SubscribeToKeyChanges(Action<IItemsChangedEventArgs<TKey>> eventHandler)
        {
            lock (SyncLock)
            {
                KeysChanged += eventHandler;
            }
        }

        public void UnsubscribeToKeyChanges(Action<IItemsChangedEventArgs<TKey>> eventHandler)
        {
            lock (SyncLock)
            {
                KeysChanged -= eventHandler;
            }
        }

        public override void Add(KeyValuePair<TKey, TValue> item)
        {
            // Forwarded so that adding a pair raises the same events as adding by key.
            Add(item.Key, item.Value);
        }

        public override bool Remove(KeyValuePair<TKey, TValue> item)
        {
            lock (SyncLock)
            {
                var result = base.Remove(item);
                // Events fire only when the base actually removed the pair.
                if (result)
                {
                    FireRemove(item.Key, item.Value);
                }

                return result;
            }
        }

        public override void Clear()
        {
            lock (SyncLock)
            {
                // Keys and values are copied before clearing so that the event can report
                // everything removed; a clear raises one event per kind.
                var keys = new List<TKey>(Keys);
                var values = new List<TValue>(Values);

                base.Clear();
                FireClear(keys, values);
            }
        }

        public override void Add(TKey key, TValue value)
        {
            lock (SyncLock)
            {
                base.Add(key, value);
                FireAdd(key, value);
            }
        }

        public override bool Remove(TKey key)
        {
            lock (SyncLock)
            {
                // The value is read first so that the removal event can carry it; a missing key
                // returns false and raises no event.
                if (TryGetValue(key, out var value))
                {
                    if (base.Remove(key))
                    {
                        FireRemove(key, value);
                        return true;
                    }
                }

                return false;
            }
        }

        public override TValue this[TKey key]
        {
            get => base[key];
            set
            {
                lock (SyncLock)
                {
                    // Replacing the value of an existing key reports the old pair as removed and the
                    // new pair as added; a new key goes through Add and notifies. The lock is
                    // re-entrant, so calling Add while holding it works.
                    if (TryGetValue(key, out var oldValue))
                    {
                        base[key] = value;
                        FireRemove(key, oldValue);
                        FireAdd(key, value);
                    }
                    else
                    {
                        Add(key, value);
                    }
                }
            }
        }

        private void FireAdd(TKey key, TValue value)
        {
            FireChange(new ItemsChangedEventArgs<TKey> { AddedItem = key }, new ItemsChangedEventArgs<TValue> { AddedItem = value });
        }

        private void FireRemove(TKey key, TValue value)
        {
            FireChange(new ItemsChangedEventArgs<TKey> { RemovedItem = key }, new ItemsChangedEventArgs<TValue> { RemovedItem = value });
        }
        
        private void FireClear(IReadOnlyCollection<TKey> keys, IReadOnlyCollection<TValue> values)
        {
            FireChange(new ItemsChangedEventArgs<TKey> { Removed = keys }, new ItemsChangedEventArgs<TValue> { Removed = values });
        }

        /// <summary>
        /// Key handlers always run before value handlers, and an exception from a key handler stops
        /// the value event.
        /// </summary>
        private void FireChange(ItemsChangedEventArgs<TKey> keyEvent, ItemsChangedEventArgs<TValue> valueEvent)
        {
            KeysChanged?.Invoke(keyEvent);
            ValuesChanged?.Invoke(valueEvent);
        }
    }
}
