using System;
using Object = UnityEngine.Object;

namespace Beltelio.Assets
{
	/// <summary>
	/// A scope of asset loads whose references are released together.
	/// </summary>
	public abstract class AssetContext : IDisposable
	{
		public abstract Operation<TAsset> BeginLoad<TAsset>(string assetBundleName, string assetName) where TAsset : Object;

		public abstract Operation<TAsset> BeginLoad<TAsset>(string assetBundleName, string assetName,
			AssetBundleLoadOptions options) where TAsset : Object;

		public abstract Operation<TAsset> BeginLoad<TAsset>(string assetBundleName, string assetName,
			CancellationToken cancellationToken) where TAsset : Object;

		public abstract Operation<TAsset> BeginLoad<TAsset>(string assetBundleName, string assetName,
			AssetBundleLoadOptions options, CancellationToken cancellationToken) where TAsset : Object;

		public abstract void UnloadAssets();

		public void Dispose()
		{
			UnloadAssets();
		}
	}
}
