using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Beltelio.Data {
	
	/// <summary>
	/// The rows of one data type, indexed by key (by default the IUnique Id).
	/// Inserting a row whose key exists replaces the old one (or lets it replace itself, see IReplaceable).
	/// </summary>
	public class DataTable<TData> : Collection<TData> where TData : class {
		
		class Index {
			public Type KeyType;
			public Func<TData, object> Selector;
			public readonly Dictionary<object, TData> Rows = new Dictionary<object, TData>();
		}
		
		readonly List<Index> _indexes = new List<Index>();
		
		public DataTable() {
			var unique = typeof(TData).GetInterfaces()
				.FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IUnique<>));
			if (unique != null) {
				var getter = unique.GetProperty("Id").GetGetMethod();
				CreateIndex(unique.GetGenericArguments()[0], row => getter.Invoke(row, null));
			}
		}
		
		public void CreateIndex(Type keyType, Func<TData, object> selector) {
			if (keyType == null) throw new ArgumentNullException("keyType");
			if (selector == null) throw new ArgumentNullException("selector");
			
			_indexes.RemoveAll(i => i.KeyType == keyType);
			var index = new Index { KeyType = keyType, Selector = selector };
			foreach (var row in Items) {
				AddToIndex(index, row);
			}
			_indexes.Add(index);
		}
		
		public void RemoveIndex<TKey>() {
			_indexes.RemoveAll(i => i.KeyType == typeof(TKey));
		}
		
		public TData Get(object key) {
			if (key == null) {
				return null;
			}
			foreach (var index in _indexes) {
				var k = ConvertKey(key, index.KeyType);
				TData row;
				if (k != null && index.Rows.TryGetValue(k, out row)) {
					return row;
				}
			}
			return null;
		}
		
		public void Insert(TData row) {
			if (row == null) throw new ArgumentNullException("row");
			
			TData existing = null;
			if (_indexes.Count > 0) {
				var key = _indexes[0].Selector(row);
				if (key != null) {
					_indexes[0].Rows.TryGetValue(key, out existing);
				}
			}
			
			if (existing == null) {
				Add(row);
				return;
			}
			
			var replaceable = existing as IReplaceable<TData>;
			var position = IndexOf(existing);
			if (replaceable != null) {
				replaceable.Replace(row);
				SetItem(position, existing);
			} else {
				SetItem(position, row);
			}
		}
		
		public void InsertRange(IEnumerable<TData> rows) {
			if (rows == null) {
				return;
			}
			foreach (var row in rows) {
				Insert(row);
			}
		}
		
		public bool DeleteByKey(object key) {
			var row = Get(key);
			return row != null && Remove(row);
		}
		
		public void DeleteAll() {
			Clear();
		}
		
		protected override void InsertItem(int index, TData item) {
			base.InsertItem(index, item);
			foreach (var i in _indexes) {
				AddToIndex(i, item);
			}
		}
		
		protected override void SetItem(int index, TData item) {
			var old = Items[index];
			foreach (var i in _indexes) {
				RemoveFromIndex(i, old);
			}
			base.SetItem(index, item);
			foreach (var i in _indexes) {
				AddToIndex(i, item);
			}
		}
		
		protected override void RemoveItem(int index) {
			var old = Items[index];
			base.RemoveItem(index);
			foreach (var i in _indexes) {
				RemoveFromIndex(i, old);
			}
		}
		
		protected override void ClearItems() {
			base.ClearItems();
			foreach (var i in _indexes) {
				i.Rows.Clear();
			}
		}
		
		static void AddToIndex(Index index, TData row) {
			var key = row != null ? index.Selector(row) : null;
			if (key != null) {
				index.Rows[key] = row;
			}
		}
		
		static void RemoveFromIndex(Index index, TData row) {
			var key = row != null ? index.Selector(row) : null;
			TData current;
			if (key != null && index.Rows.TryGetValue(key, out current) && ReferenceEquals(current, row)) {
				index.Rows.Remove(key);
			}
		}
		
		static object ConvertKey(object key, Type keyType) {
			if (keyType.IsInstanceOfType(key)) {
				return key;
			}
			try {
				return key is IConvertible ? Convert.ChangeType(key, keyType) : null;
			} catch (Exception) {
				return null;
			}
		}
		
	}
	
}
