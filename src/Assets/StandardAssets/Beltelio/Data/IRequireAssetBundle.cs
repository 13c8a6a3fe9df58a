namespace Beltelio.Data {
	
	/// <summary>
	/// Data whose display needs an asset bundle.
	/// </summary>
	public interface IRequireAssetBundle {
		string AssetName { get; }
	}
	
}
