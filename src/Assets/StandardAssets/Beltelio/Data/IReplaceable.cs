namespace Beltelio.Data {
	
	/// <summary>
	/// A row that updates itself in place when a row with the same key is inserted.
	/// </summary>
	public interface IReplaceable<TData> {
		void Replace(TData replacement);
	}
	
}
