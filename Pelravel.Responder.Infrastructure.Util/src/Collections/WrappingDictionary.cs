/*
 * A dictionary that wraps an inner Dictionary and forwards every member to it. The members are
 * virtual, so subclasses such as LockingWrappingDictionary can wrap each call with their own logic.
 */
using System.Collections;
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Util.Collections
{
    /// <summary>
    /// IsReadOnly and both GetEnumerator methods are not virtual, so subclass overrides do not
    /// reach enumeration.
    /// </summary>
    public class WrappingDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        /// <summary>
        /// Created per instance with the default key comparer and never exposed, so every access
        /// goes through the members below.
        /// </summary>
        private readonly IDictionary<TKey, TValue> _dictionary = new Dictionary<TKey, TValue>();

        /// <summary>
        /// Returns the inner dictionary's live key collection, not a copy, so it reflects later
        /// changes.
        /// </summary>
        public virtual ICollection<TKey> Keys => _dictionary.Keys;

        public virtual ICollection<TValue> Values => _dictionary.Values;

        public virtual int Count => _dictionary.Count;

        public bool IsReadOnly => false;

        /// <summary>
        /// The getter throws KeyNotFoundException for a missing key, and the setter adds or
        /// overwrites without complaint.
        /// </summary>
        public virtual TValue this[TKey key]
        {
            get => _dictionary[key];
            set => _dictionary[key] = value;
        }

        public virtual void Add(KeyValuePair<TKey, TValue> item) => _dictionary.Add(item);

        /// <summary>
        /// A duplicate key throws ArgumentException.
        /// </summary>
        public virtual void Add(TKey key, TValue value) => _dictionary.Add(key, value);

        public virtual void Clear() => _dictionary.Clear();

        public virtual bool Contains(KeyValuePair<TKey, TValue> item) => _dictionary.Contains(item);

        public virtual bool ContainsKey(TKey key) => _dictionary.ContainsKey(key);

        public virtual void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => _dictionary.CopyTo(array, arrayIndex);

        /// <summary>
        /// Removes the pair only when the stored value also equals item.Value.
        /// </summary>
        public virtual bool Remove(KeyValuePair<TKey, TValue> item) => _dictionary.Remove(item);

        public virtual bool Remove(TKey key) => _dictionary.Remove(key);

        public virtual bool TryGetValue(TKey key, out TValue value) => _dictionary.TryGetValue(key, out value!);

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => _dictionary.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
