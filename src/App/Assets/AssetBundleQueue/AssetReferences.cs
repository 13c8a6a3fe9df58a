/*
 * Gives ReferenceCounter a typed interface that keeps asset bundles and assets apart, using
 * AssetBundle and UnityEngine.Object as the key types for the same name-based calls.
 * LoadWorkItem.Load gets it from the service locator to reuse a bundle that is already tracked,
 * and to avoid unloading that instance.
 */
using System;
using Beltelio.Util;
using UnityEngine;

namespace Beltelio.Assets
{
	internal class AssetReferences : ReferenceCounter
	{
		public AssetReferences()
		{
		}

		public bool TryGetAssetBundle(string assetBundleName, out AssetBundle assetBundle)
		{
			return TryGetObject(assetBundleName, out assetBundle);
		}

		public bool ContainsAssetBundle(string assetBundleName)
		{
			return ContainsKey<AssetBundle>(assetBundleName);
		}

		/// <summary>
		/// Casts the stored object to TAsset. A stored object of any other type throws
		/// InvalidCastException instead of returning false.
		/// </summary>
		public bool TryGetAsset<TAsset>(string assetId, out TAsset asset)
			where TAsset : UnityEngine.Object
		{
			asset = default(TAsset);
			UnityEngine.Object value;
			bool ret = TryGetObject(assetId, out value);
			if (ret)
			{
				asset = (TAsset)value;
			}

			return ret;
		}

		public bool ContainsAsset(string assetId)
		{
			return ContainsKey<UnityEngine.Object>(assetId);
		}

		public void AddAssetRef(string assetId)
		{
			AddRef<UnityEngine.Object>(assetId);
		}

		public void AddAssetBundleRef(string assetBundleName)
		{
			AddRef<AssetBundle>(assetBundleName);
		}

		public void TrackAsset(string assetId, UnityEngine.Object target)
		{
			Track<UnityEngine.Object>(assetId, target);
		}

		public void TrackAssetBundle(string assetBundleName, AssetBundle target)
		{
			Track<AssetBundle>(assetBundleName, target);
		}
	}
}
