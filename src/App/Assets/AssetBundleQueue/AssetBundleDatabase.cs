using System.Collections.Generic;
using UnityEngine;

namespace Beltelio.Assets
{
	/// <summary>
	/// The known asset bundles by name.
	/// </summary>
	public static class AssetBundleDatabase
	{
		static readonly Dictionary<string, AssetBundleMetadata> _sBundles = new Dictionary<string, AssetBundleMetadata>();

		public static void Register(AssetBundleMetadata metadata)
		{
			_sBundles[metadata.Name] = metadata;
		}

		public static AssetBundleMetadata Get(string assetBundleName)
		{
			AssetBundleMetadata metadata;
			return assetBundleName != null && _sBundles.TryGetValue(assetBundleName, out metadata) ? metadata : AssetBundleMetadata.None;
		}

		public static bool IsCached(string assetBundleName, AssetBundleLoadOptions options)
		{
			var metadata = Get(assetBundleName);
			if (metadata == AssetBundleMetadata.None)
			{
				return false;
			}

			return options.HasFlag(AssetBundleLoadOptions.UseUnityCache)
				? Caching.IsVersionCached(metadata.DownloadUrl, metadata.Version)
				: AssetBundleDownloader.IsVersionCached(metadata.Name, metadata.Version);
		}
	}
}
