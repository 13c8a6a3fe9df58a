namespace Beltelio.Data {
	
	public static class DataTableGenericExtensions {
		
		public static TData Get<TData, TKey>(this DataTable<TData> table, TKey key) where TData : class {
			return table.Get(key);
		}
		
	}
	
}
