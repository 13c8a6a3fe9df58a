/*
 * Keeps one in-memory table per row type in a static registry keyed by that type, creating tables
 * on demand and letting a row find rows of another type that share its relation id.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Beltelio.Data {
	
	public static class GameDb {
		
		static readonly Dictionary<Type, object> _sTables = new Dictionary<Type, object>();
		
		/// <summary>
		/// Returns the registered table, or creates and registers one, so callers never get a
		/// missing table.
		/// </summary>
		public static DataTable<TData> From<TData>() where TData : class {
			return TableExists<TData>() ? (DataTable<TData>)_sTables[typeof(TData)] : CreateTable<TData>();
		}
		
		public static void DropTable<TData>() {
			_sTables.Remove(typeof(TData));
		}
		
		public static DataTable<TData> CreateTable<TData>() where TData : class {
			if (TableExists<TData>()) {
				throw new InvalidOperationException("Already exists.");
			}
			
			var table = new DataTable<TData>();
			_sTables[typeof(TData)] = table;
			
			return table;
		}
		
		/// <summary>
		/// Returns an empty sequence rather than creating the TMany table when none exists yet.
		/// </summary>
		public static IEnumerable<TMany> ToMany<TMany>(this IManyToMany self) where TMany : class, IManyToMany {
			if (!TableExists<TMany>()) {
				return Enumerable.Empty<TMany>();
			}
			
			var relationId = self.RelationId;
			return GameDb.From<TMany>().Where(m => m.RelationId == relationId);
		}
		
		public static bool TableExists<TData>() where TData : class {
			return _sTables.ContainsKey(typeof(TData));
		}
		
	}
	
}
