/*
 * Fetches asset bundles by URL with Unity's WWW and can go through a static cache provider, keyed
 * by a name taken from the URL's file name plus a version number. BeginDownload builds an
 * AsyncDownload. It either completes at once from the cache or starts a coroutine that waits for a
 * per-name lock, checks the cache again, downloads, stores the bytes and records the bundle or the
 * error. EndDownload is meant to be called once the operation is complete and only once; it
 * rethrows the stored error or returns the bundle. The caching methods pass straight through to
 * the shared provider.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using Beltelio.Collections;
using UnityEngine;

namespace Beltelio.Assets
{
    /// <summary>
    /// Downloads assets from the Internet and caches them. See <see cref="UnityEngine.WWW"/>
    /// </summary>
    public static class AssetBundleDownloader
    {
        /// <summary>
        /// Read by the shorter BeginDownload overload each time it runs, so a change affects only
        /// downloads started afterwards; the static constructor sets it to 250 days.
        /// </summary>
        public static TimeSpan DefaultSlidingExpiration;
        /// <summary>
        /// Shared by every download and every cache helper below, so they all see the same entries.
        /// </summary>
        private static IAssetBundleCacheProvider _sCacheProvider;
        
        static AssetBundleDownloader()
        {
            DefaultSlidingExpiration = TimeSpan.FromDays(250);
            _sCacheProvider = new AssetBundleCacheProvider();
        }
        
        /// <summary>
        /// Moves through three states: not completed, completed once Complete runs, and end-invoked
        /// once End accepts it.
        /// </summary>
        private class AsyncDownload : IAsyncOperation
        {
            private const int NOT_COMPLETED = 0;
            private const int COMPLETED = 1;
            private const int END_INVOKED = 2;

            internal AsyncDownload(string url, int version, bool useCache, TimeSpan expiration)
            {
                _url = url;
                _version = version;
                _useCache = useCache;
                _expiration = expiration;
                _assetBundleName = GetAssetBundleNameFromUrl(url);

                // Fast path: when this version is cached, the download finishes inside the
                // constructor and no coroutine starts; a null load falls through to a real
                // download.
                if(useCache && _sCacheProvider.Contains(_assetBundleName, version))
                {
                    Result = _sCacheProvider.Load(_assetBundleName);
                    if(Result != null)
                    {
                        Complete(null, null);
                        return;
                    }
                }

                // Yield hands back this coroutine so callers can wait on the download.
                _routine = ScriptRunner.StartCoroutine(DownloadWorker());
            }

            #region Implementation of IAsyncOperation

            public AssetBundle Result { get; private set; }

            public Exception Exception { get; private set; }

            public bool IsCompleted
            {
                get
                {
                    // Turns false again after End, because End moves the status past COMPLETED.
                    return _completionStatus == COMPLETED;
                }
            }

            public float Progress
            {
                get
                {
                    if(_completionStatus == COMPLETED) return 1;
                    if(_www != null) return _www.progress;
                    return 0;
                }
            }

            public object Yield()
            {
                return _routine;
            }

            #endregion

            IEnumerator DownloadWorker()
            {
                // Only one worker per bundle name downloads at a time; the others poll once per
                // frame until they hold the lock.
                var dlLock = Parallel.AcquireLock("dl" + _assetBundleName);
                while(!dlLock.IsAcquired)
                {
                    yield return null;
                }

                // Checked again after waiting, because the previous lock holder stores its bytes
                // before releasing, so a queued duplicate request loads from the cache instead of
                // downloading twice.
                if(_useCache && _sCacheProvider.Contains(_assetBundleName, _version))
                {
                    Result = _sCacheProvider.Load(_assetBundleName);
                    if(Result != null)
                    {
                        Complete(null, dlLock);
                        yield break;
                    }
                }
                
                _www = new WWW(_url);
                yield return _www;

                // A transfer error becomes a WebException, and nothing is stored.
                if(_www.error != null)
                {
                    Complete(new System.Net.WebException(_www.error), dlLock);
                }
                else
                {
                    if(_useCache)
                    {
                        // The bytes are stored before the lock is released in Complete.
                        _sCacheProvider.Store(_assetBundleName, _version, _www.bytes, _expiration);
                    }
                    Result = _www.assetBundle;
                    Complete(null, dlLock);
                }
            }

            /// <summary>
            /// Records the outcome, disposes the WWW if one was made, and releases the lock when
            /// one is given; the constructor's cache path passes none because it never took one.
            /// </summary>
            void Complete(Exception exception, Parallel.Lock? lck)
            {
                _completionStatus = COMPLETED;
                Exception = exception;
                if(_www != null) _www.Dispose();
                if(lck != null) lck.Value.Release();
            }

            internal void End()
            {
                // Calling End a second time throws, and so does calling it before completion.
                if(_completionStatus == END_INVOKED) throw new InvalidOperationException("End has already been called.");
                if(!IsCompleted) throw new InvalidOperationException("Operation not completed");
                _completionStatus = END_INVOKED;
            }

            private int _completionStatus = NOT_COMPLETED;
            private readonly string _assetBundleName;
            private readonly string _url;
            private readonly int _version;
            private readonly bool _useCache;
            private readonly TimeSpan _expiration;
            private WWW _www;
            private Coroutine _routine;
        }

        /// <summary>
        /// Begins an asynchronous Asset Bundle download.
        /// </summary>
        public static IAsyncOperation BeginDownload(string url, int version, bool useCache = true)
        {
            return new AsyncDownload(url, version, useCache, DefaultSlidingExpiration);
        }

        public static IAsyncOperation BeginDownload(string url, int version, TimeSpan expiration)
        {
            return new AsyncDownload(url, version, true, expiration);
        }

        /// <summary>
        /// Ends an asynchronous Asset Bundle download and returns the downloaded Asset Bundle.
        /// </summary>
        public static AssetBundle EndDownload(IAsyncOperation result)
        {
            var req = result as AsyncDownload;
            if(req == null) throw new ArgumentException("result is not supported.");

            req.End();
            if(req.Exception != null) throw req.Exception;
            // Reached when the operation finished without an error but produced no bundle.
            if(req.Result == null) throw new IOException("Asset bundle file missing, maybe evcited by system.");
            return req.Result;
        }

        #region Asset bundle caching

        /// <summary>
        /// Check if the given resource is chaced.
        /// 指定のリソースがキャッシュに存在するかを取る。
        /// </summary>
        public static bool IsVersionCached(string name, int version)
        {
            return _sCacheProvider.Contains(name, version);
        }

        /// <summary>
        /// Load asset bundle from cache. Null if missing.
        /// キャッシュからアセットバンドルをロードし、またはまだキャッシュがない場合はnullを返す。
        /// </summary>
        public static AssetBundle GetFromCache(string name)
        {
            return _sCacheProvider.Load(name);
        }

        /// <summary>
        /// Delete from specified asset bundle and all its versions.
        /// </summary>
        public static void DeleteFromCache(string assetBundleName)
        {
            _sCacheProvider.Delete(assetBundleName);
        }

        /// <summary>
        /// Delete all.
        /// </summary>
        public static void ClearCache()
        {
            _sCacheProvider.DeleteAll();
        }

        /// <summary>
        /// Evict expired cache.
        /// </summary>
        public static void EvictExpiredCacheEntries()
        {
            _sCacheProvider.Trim();
        }

        #endregion

        #region Utilities

        private static string GetAssetBundleNameFromUrl(string url)
        {
            // ?以下はバージョン指定のようなものだから取る
            var aqPos = url.IndexOf('?');
            if(aqPos != -1) 
            {
                url = url.Substring(0, aqPos);
            }
            // Example: "bundles/chara.unity3d?v=3" is cut at '?' to "bundles/chara.unity3d", which
            // gives "chara". URLs that differ only in their query or folder therefore share one
            // cache name.
            return Path.GetFileNameWithoutExtension(url);
        }

        #endregion
    }
}
