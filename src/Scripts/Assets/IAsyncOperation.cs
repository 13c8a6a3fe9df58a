using System;

namespace Beltelio.Assets
{
    /// <summary>
    /// A running asynchronous job (see AssetBundleDownloader.BeginDownload).
    /// </summary>
    public interface IAsyncOperation
    {
        bool IsCompleted { get; }

        float Progress { get; }

        Exception Exception { get; }

        /// <summary>
        /// The object to yield in a coroutine to wait for the job.
        /// </summary>
        object Yield();
    }
}
