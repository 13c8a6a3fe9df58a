using System;
using UnityEngine;

namespace Beltelio.Assets
{
    /// <summary>
    /// Stores downloaded asset bundles by name and version.
    /// </summary>
    public interface IAssetBundleCacheProvider
    {
        bool Contains(string assetBundleName, int version);

        AssetBundle Load(string assetBundleName);

        void Store(string assetBundleName, int version, byte[] data, TimeSpan slidingExpiration);

        void Delete(string assetBundleName);

        void DeleteAll();

        void Trim();
    }
}
