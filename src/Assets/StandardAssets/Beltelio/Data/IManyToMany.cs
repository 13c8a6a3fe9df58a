namespace Beltelio.Data {
	
	/// <summary>
	/// A row related to others by a shared relation id (see GameDb.ToMany).
	/// </summary>
	public interface IManyToMany {
		int RelationId { get; }
	}
	
}
