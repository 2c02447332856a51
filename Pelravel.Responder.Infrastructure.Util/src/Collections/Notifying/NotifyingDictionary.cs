/*
 * Wraps a locking dictionary so that every add, remove and clear raises one key event and one
 * value event describing what changed. Each change runs under the inherited SyncLock and fires its
 * events before releasing it, so handlers see changes in the order they happened and run on the
 * changing thread while the lock is held. Subscriptions take the same lock, which lets a caller
 * snapshot the values and subscribe in one atomic step. Overwriting the value of an existing key
 * through the indexer reports the old pair as removed and the new pair as added.
 */
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Util.Collections.Notifying
{
    public class NotifyingDictionary<TKey, TValue> : LockingWrappingDictionary<TKey, TValue>, INotifyingDictionary<TKey, TValue>
    {
        /*
         * Key
         */
        /// <summary>
        /// Fired when any keys are added to or removed from the dictionary.
        /// </summary>
        public event Action<IItemsChangedEventArgs<TKey>> KeysChanged;

        /*
         * Value
         */
        /// <summary>
        /// Fired when any values are added to or removed from the dictionary.
        /// </summary>
        public event Action<IItemsChangedEventArgs<TValue>> ValuesChanged;

        /// <summary>
        /// Copying the values and subscribing under one lock means every change is either in the
        /// returned snapshot or delivered to the handler, never both and never neither, because
        /// events are only fired while this lock is held.
        /// </summary>
        public IReadOnlyCollection<TValue> GetValuesAndSubscribeToChanges(Action<IItemsChangedEventArgs<TValue>> eventHandler)
        {
            lock (SyncLock)
            {
                var values = new List<TValue>(Values);
                ValuesChanged += eventHandler;
                return values;
            }
        }

        /// <summary>
        /// Returns a copy, so later changes to the dictionary do not show up in the returned list.
        /// </summary>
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

        /*
         * Modification methods
         */
        public override void Add(KeyValuePair<TKey, TValue> item)
        {
            // Routes through the keyed Add so that pair-based adds also raise events.
            Add(item.Key, item.Value);
        }

        public override bool Remove(KeyValuePair<TKey, TValue> item)
        {
            lock (SyncLock)
            {
                // Events fire only when the base reports a removal; otherwise false is returned
                // with no event.
                bool wasRemoved = base.Remove(item);
                if (wasRemoved)
                {
                    FireRemove(item.Key, item.Value);
                }
                return wasRemoved;
            }
        }

        public override void Clear()
        {
            lock (SyncLock)
            {
                // Keys and values are copied before clearing so the events can still list them;
                // clearing an empty dictionary still fires, with empty collections.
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
                // The value is read first because the removal event carries it; a missing key
                // returns false with no event.
                if (TryGetValue(key, out TValue value) && base.Remove(key))
                {
                    FireRemove(key, value);
                    return true;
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
                    // An existing key is overwritten with a remove and an add event, while a new
                    // key goes through Add, which fires the add events. The nested lock inside Add
                    // is allowed because Monitor locks are reentrant.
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
            var keyEvent = new ItemsChangedEventArgs<TKey>
            {
                AddedItem = key
            };

            var valueEvent = new ItemsChangedEventArgs<TValue>
            {
                AddedItem = value
            };

            FireChange(keyEvent, valueEvent);
        }


        private void FireRemove(TKey key, TValue value)
        {
            var keyEvent = new ItemsChangedEventArgs<TKey>
            {
                RemovedItem = key
            };

            var valueEvent = new ItemsChangedEventArgs<TValue>
            {
                RemovedItem = value
            };

            FireChange(keyEvent, valueEvent);
        }


        private void FireClear(IReadOnlyCollection<TKey> keys, IReadOnlyCollection<TValue> values)
        {
            var keyEvent = new ItemsChangedEventArgs<TKey>
            {
                Removed = keys
            };

            var valueEvent = new ItemsChangedEventArgs<TValue>
            {
                Removed = values
            };

            FireChange(keyEvent, valueEvent);
        }


        /// <summary>
        /// Key listeners always run before value listeners, and an exception thrown by a key
        /// handler stops the value event from firing.
        /// </summary>
        private void FireChange(ItemsChangedEventArgs<TKey> keyEvent, ItemsChangedEventArgs<TValue> valueEvent)
        {
            KeysChanged?.Invoke(keyEvent);
            ValuesChanged?.Invoke(valueEvent);
        }
    }
}
