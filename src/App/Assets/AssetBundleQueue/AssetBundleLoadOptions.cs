using System;

namespace Beltelio.Assets
{
	[Flags]
	public enum AssetBundleLoadOptions
	{
		None = 0,
		Cache = 1,
		ForceDownload = 2,
		UseUnityCache = 4,
		ReleaseCompressedData = 8,
		AssetBundleOnly = 16,
		Default = Cache,
		PreparingData = Cache | AssetBundleOnly | ReleaseCompressedData,
	}
}
