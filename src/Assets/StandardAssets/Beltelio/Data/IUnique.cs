namespace Beltelio.Data {
	
	/// <summary>
	/// A row with a unique key: DataTable indexes it by Id.
	/// </summary>
	public interface IUnique<TKey> {
		TKey Id { get; }
	}
	
}
