namespace Beltelio.Assets
{
	/// <summary>
	/// Where an asset bundle is downloaded from, and its version.
	/// </summary>
	public sealed class AssetBundleMetadata
	{
		public static readonly AssetBundleMetadata None = new AssetBundleMetadata(string.Empty, string.Empty, 0);

		public AssetBundleMetadata(string name, string downloadUrl, int version)
		{
			Name = name;
			DownloadUrl = downloadUrl;
			Version = version;
		}

		public string Name { get; private set; }

		public string DownloadUrl { get; private set; }

		public int Version { get; private set; }
	}
}
