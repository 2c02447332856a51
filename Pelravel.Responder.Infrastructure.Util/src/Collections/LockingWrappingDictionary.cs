/*
 * Serializes every dictionary operation overridden here on one private lock, so single calls from
 * several threads do not interleave. Each override only wraps the base call. SyncLock exposes the
 * same lock, so callers can make a sequence such as ContainsKey followed by Add atomic.
 */
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Util.Collections
{
    public class LockingWrappingDictionary<TKey, TValue> : WrappingDictionary<TKey, TValue>
    {
        private readonly object _lock = new object();

        /// <summary>
        /// Monitor locks are reentrant, so a caller holding SyncLock can still call the locked
        /// members without deadlocking.
        /// </summary>
        public object SyncLock => _lock;

        public override void Add(KeyValuePair<TKey, TValue> item)
        {
            lock (_lock)
            {
                base.Add(item);
            }
        }

        public override void Clear()
        {
            lock (_lock)
            {
                base.Clear();
            }
        }

        public override bool Contains(KeyValuePair<TKey, TValue> item)
        {
            lock (_lock)
            {
                return base.Contains(item);
            }
        }

        public override void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            lock (_lock)
            {
                base.CopyTo(array, arrayIndex);
            }
        }

        public override bool Remove(KeyValuePair<TKey, TValue> item)
        {
            lock (_lock)
            {
                return base.Remove(item);
            }
        }

        /// <summary>
        /// Count is read under the lock, but it may be stale once the lock is released unless the
        /// caller holds SyncLock.
        /// </summary>
        public override int Count
        {
            get
            {
                lock (_lock)
                {
                    return base.Count;
                }
            }
        }

        public override void Add(TKey key, TValue value)
        {
            lock (_lock)
            {
                base.Add(key, value);
            }
        }

        public override bool ContainsKey(TKey key)
        {
            lock (_lock)
            {
                return base.ContainsKey(key);
            }
        }

        public override bool Remove(TKey key)
        {
            lock (_lock)
            {
                return base.Remove(key);
            }
        }

        public override bool TryGetValue(TKey key, out TValue value)
        {
            lock (_lock)
            {
                return base.TryGetValue(key, out value);
            }
        }

        /// <summary>
        /// Reads and writes take the lock separately, so a read-modify-write such as d[k] = d[k] +
        /// 1 needs SyncLock held around it.
        /// </summary>
        public override TValue this[TKey key]
        {
            get
            {
                lock (_lock)
                {
                    return base[key];
                }
            }
            set
            {
                lock (_lock)
                {
                    base[key] = value;
                }
            }
        }
    }
}
