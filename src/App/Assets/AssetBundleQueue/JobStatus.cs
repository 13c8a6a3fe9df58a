namespace Beltelio.Assets
{
	public enum JobStatus
	{
		NotCompleted,
		Success,
		Canceled,
		NetworkError,
		MissingAsset,
		MissingAssetBundle,
	}
}
