/*
 * A string-keyed bag of objects. Reading a key that is absent gives null instead of throwing, and
 * Get<T> casts the value it reads. Keys use the dictionary's default ordinal, case-sensitive
 * comparison, so "Id" and "id" are different keys.
 */
using System.Collections;
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models
{
	/// <summary>
	/// Class to provide additional parameters for hosting. The parameters are a dictionary of key value pairs.
	/// In its simplest usage, a string can be used as the key, and any object passed as the value. The data
	/// is stored as a dictionary and the appropriate type is read using the Get method.
	/// </summary>
	public class NavigationParameters : IEnumerable<KeyValuePair<string, object>>
	{
		private readonly Dictionary<string, object> _items;

		/// <summary>
		/// Creates an instance of <see cref="NavigationParameters"/>
		/// </summary>
		public NavigationParameters()
		{
			_items = new Dictionary<string, object>();
		}

		/// <summary>
		/// Created the first time Empty is read, then the same instance is returned on every later
		/// read.
		/// </summary>
		private static NavigationParameters s_empty;

		/// <summary>
		/// Gets the empty <see cref="NavigationParameters"/>
		/// </summary>
		public static NavigationParameters Empty => s_empty ?? (s_empty = new NavigationParameters());

		/// <summary>
		/// Indexer method allowing access in key/value pairs.
		/// </summary>
		/// <param name="key">Name of the key.</param>
		public object this[string key]
		{
			get
			{
				// Returns null when the key is absent. A null key throws ArgumentNullException
				// from ContainsKey.
				if (!_items.ContainsKey(key))
				{
					return null;
				}

				return _items[key];
			}
			// Adds the key or overwrites it, so with a duplicate key only the last value written
			// is kept.
			set => _items[key] = value;
		}

		/// <summary>
		/// Adds the key or overwrites it, like the indexer, so parameters can be written as a
		/// collection initializer.
		/// </summary>
		public void Add(string key, object value) => this[key] = value;

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		/// <summary>
		/// Gets the value for the given key.
		/// </summary>
		/// <typeparam name="T">The value type</typeparam>
		/// <param name="key">Name of the key.</param>
		/// <returns>Value</returns>
		public T Get<T>(string key)
		{
			object item = this[key];

			// A missing key and a stored null both give default(T); for example, Get<int>("x")
			// with no "x" returns 0.
			if (item != null)
			{
				// An unboxing cast, so a value of the wrong type throws InvalidCastException; for
				// example, a boxed int read with Get<long> throws.
				return (T) item;
			}

			return default;
		}
	}
}
