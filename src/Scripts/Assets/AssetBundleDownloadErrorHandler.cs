using System;
using System.Collections;

namespace Beltelio.Assets
{
    /// <summary>
    /// Handles a failed download of AssetBundleManager.DownloadAll (a coroutine, e.g. asking to retry).
    /// </summary>
    public delegate IEnumerator AssetBundleDownloadErrorHandler(Exception exception, AssetBundleMetadata assetBundle);
}
