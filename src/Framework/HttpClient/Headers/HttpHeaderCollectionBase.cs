/*
 * Stores headers as raw strings and, in the dictionary's Cache, parsed header objects under the
 * same name. Subclass properties parse and cache through TryGetValue and write through
 * AddOrRemove, while the string indexer and dictionary methods work on the raw strings. Before
 * string reads, Sync rewrites the raw value from the cached object's current ToString, so edits
 * made to a mutable cached object show up; writing a different string drops the cached object so
 * it is parsed again.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Beltelio.Net.Http.Internal;


namespace Beltelio.Net.Http.Headers
{
	public abstract class HttpHeaderCollectionBase : IDisposable, IEnumerable,
		IDictionary<string, string>
	{
		HeaderDictionary _headers = HeaderDictionary.Create();


		#region Implements IDictionary<TKey, TValue>.

		void ICollection<KeyValuePair<string, string>>.Add(KeyValuePair<string, string> item)
		{
			((ICollection<KeyValuePair<string, string>>)_headers).Add(item);
		}

		bool ICollection<KeyValuePair<string, string>>.Contains(KeyValuePair<string, string> item)
		{
			Sync(item.Key);
			return ((ICollection<KeyValuePair<string, string>>)_headers).Contains(item);
		}

		void ICollection<KeyValuePair<string, string>>.CopyTo(KeyValuePair<string, string>[] array, int arrayIndex)
		{
			// Keys are snapshotted first so that Sync's writes to _headers do not happen while its
			// keys are being enumerated.
			foreach (var key in new List<string>(_headers.Keys)) {
				Sync(key);
			}

			((ICollection<KeyValuePair<string, string>>)_headers).CopyTo(array, arrayIndex);
		}

		bool ICollection<KeyValuePair<string, string>>.Remove(KeyValuePair<string, string> item)
		{
			return ((ICollection<KeyValuePair<string, string>>)_headers).Remove(item);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public string this[string key]
		{
			get
			{
				Sync(key);
				return _headers[key];
			}

			set
			{
				// Setting the same string keeps the cached object; a different string discards it.
				if (_headers.ContainsKey(key) && _headers[key] != value) {
					_headers.Cache.Remove(key);
				}

				_headers[key] = value;
			}
		}

		public int Count
		{
			get { return _headers.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public ICollection<string> Keys
		{
			get { return _headers.Keys; }
		}

		public ICollection<string> Values
		{
			get { return _headers.Values; }
		}

		public void Add(string key, string value)
		{
			_headers.Add(key, value);
		}

		public void Clear()
		{
			foreach (var key in _headers.Keys) {
				_headers.Cache.Remove(key);
			}
			_headers.Clear();
		}

		public bool ContainsKey(string key)
		{
			return _headers.ContainsKey(key);
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			// Yields the stored strings without calling Sync, unlike the indexer and TryGetValue.
			return _headers.GetEnumerator();
		}

		public bool Remove(string key)
		{
			_headers.Cache.Remove(key);
			return _headers.Remove(key);
		}

		public bool TryGetValue(string key, out string value)
		{
			Sync(key);
			return _headers.TryGetValue(key, out value);
		}

		#endregion


		#region Implements IDisposable.

		void IDisposable.Dispose()
		{
			if (_headers != null) {
				_headers.Free();
				_headers = null;
			}
		}

		#endregion

		
		void Sync(string key)
		{
			if (_headers.Cache.ContainsKey(key)) {
				_headers[key] = _headers.Cache[key].ToString();
			}
		}

		protected bool TryGetValue<TValue>(string key, out TValue value, Func<string, TValue> parser)
			where TValue : class
		{
			if (key == null) throw new ArgumentNullException("key");
			if (parser == null) throw new ArgumentNullException("parser");

			value = null;

			if (!_headers.ContainsKey(key)) {
				return false;
			}

			// A cached object of another type is dropped and the raw string is parsed again with
			// this parser.
			if (_headers.Cache.ContainsKey(key)) {
				value = _headers.Cache[key] as TValue;

				if (value != null) {
					return true;
				}

				_headers.Cache.Remove(key);
			}

			value = parser(_headers[key]);
			// Whatever the parser returns, even null, is cached and the method still returns true.
			_headers.Cache[key] = value;

			return true;
		}

		protected void AddOrRemove(string key, object value)
		{
			if (key == null) throw new ArgumentNullException("key");

			if (value == null) {
				_headers.Cache.Remove(key);
				_headers.Remove(key);
			} else if (!_headers.Cache.ContainsKey(key) || value != _headers.Cache[key]) {
				_headers.Cache[key] = value;
				_headers[key] = value.ToString();
			}
		}
	}
}
