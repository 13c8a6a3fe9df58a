/*
 * Loads assets from asset bundles and keeps global reference counts for each loaded bundle and
 * asset in one shared AssetReferences table. Load runs LoadImpl as a coroutine. LoadImpl tries a
 * synchronous cache path, takes per-bundle and per-asset locks, consults a decision table over the
 * reference table and the options, and otherwise hands the job to the loading queue, recording
 * references when it finishes. Contexts from GetContext count the references their own loads added
 * and give them back in UnloadAssets. Releases made off the main thread are queued for a
 * main-thread coroutine, and a dirty flag makes the next cleanup call
 * Resources.UnloadUnusedAssets.
 */
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Object = UnityEngine.Object;
using Beltelio.Diagnostics;
using Beltelio.Collections;
using Beltelio.Practices.ServiceLocation;
using Beltelio.Util;

namespace Beltelio.Assets
{
    /// <summary>
    /// アセットバンドルの管理
    /// </summary>
    public static class AssetBundleManager
    {
        /// <summary>
        /// Static field initializers run before this body, so _Refs already exists when its factory
        /// is registered. Whatever thread first touches this class is taken as the main thread, so
        /// the first access must come from the main thread.
        /// </summary>
        static AssetBundleManager()
        {
            UseAsync = true;
            _MainThread = Thread.CurrentThread;
            ServiceLocator.Current.Register<AssetReferences>(() => _Refs, true);
            ScriptRunner.StartCoroutine(DispatchOperations());
        }

        /// <summary>
        /// スレッド間通信用のキューと、ディスパッチ用のルーチン起動
        /// </summary>
        private static IEnumerator DispatchOperations()
        {
            // Runs for the life of the app and drains the queue filled by Post.
            while(true)
            {
                if(_PendingPostActions.Count > 0)
                {
                    Action[] copy;
                    // The batch is copied and cleared under the same lock Post uses. Actions then
                    // run outside it, so an action that posts again does not deadlock, and its new
                    // action waits for the next pass.
                    lock(((ICollection)_PendingPostActions).SyncRoot)
                    {
                        copy = _PendingPostActions.ToArray();
                        _PendingPostActions.Clear();
                    }
                    var count = copy.Length;
                    for(var i=0;i<count;i++)
                    {
                        var action = copy[i];
                        // One failing action is logged and does not stop the rest of the batch.
                        try
                        {
                            action();
                        }
                        catch(Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                }
                // Posted actions therefore run up to about one second after they are queued.
                yield return new WaitForSeconds(1f);
            }
        }

        #region Context

        /// <summary>
        /// Counts, per bundle name and per asset id, how many references this context's own
        /// successful loads added to the global table, so UnloadAssets can give back exactly those.
        /// </summary>
        private class DefaultAssetContext : AssetContext
        {
            public DefaultAssetContext() : this(AssetBundleLoadOptions.Default) {}

            public DefaultAssetContext(AssetBundleLoadOptions options)
            {
                _options = options;
            }

            /// <summary>
            /// Each shorter overload fills in the context's options or CancellationToken.None and
            /// ends in the four-argument overload.
            /// </summary>
            public override Operation<TAsset> BeginLoad<TAsset>(string assetBundleName, string assetName)
            {
                return BeginLoad<TAsset>(assetBundleName, assetName, CancellationToken.None);
            }

            public override Operation<TAsset> BeginLoad<TAsset>(string assetBundleName, string assetName,
                AssetBundleLoadOptions options)
            {
                return BeginLoad<TAsset>(assetBundleName, assetName, options, CancellationToken.None);
            }

            public override Operation<TAsset> BeginLoad<TAsset>(string assetBundleName, string assetName,
                CancellationToken cancellationToken)
            {
                return BeginLoad<TAsset>(assetBundleName, assetName, _options, cancellationToken);
            }

            public override Operation<TAsset> BeginLoad<TAsset>(string assetBundleName, string assetName,
                AssetBundleLoadOptions options, CancellationToken cancellationToken)
            {
                ThrowIfDisposed();

                // Counts are updated only on success. If the context was disposed while this load
                // was in flight, the flag is cleared so UnloadAssets runs again and returns the
                // references just added, and UnloadAssets sets the flag back.
                var task = AssetBundleManager.Load<TAsset>(assetBundleName, assetName, options, cancellationToken).OnCompleted(op =>
                {
                    if(op.Success)
                    {
                        UpdateLocalReferenceCounts<TAsset>(assetBundleName, assetName, options);
                        if(_disposed)
                        {
                            _disposed = false;
                            UnloadAssets();
                        }
                    }
                });
                return task;
            }

            /// <summary>
            /// Local counts whose bundle or asset is no longer in the global table are reset to
            /// zero. The keys are copied to a list first because the dictionary is written inside
            /// the loop.
            /// </summary>
            private void SyncLocalReferenceCounts()
            {
                if(_localAssetBundles != null)
                {
                    foreach(var assetBundleName in new List<string>(_localAssetBundles.Keys))
                    {
                        if(!AssetBundleManager._Refs.ContainsAssetBundle(assetBundleName))
                        {
                            _localAssetBundles[assetBundleName] = 0;
                        }
                    }
                }

                if(_localAssets != null)
                {
                    foreach(var assetId in new List<string>(_localAssets.Keys))
                    {
                        if(!AssetBundleManager._Refs.ContainsAsset(assetId))
                        {
                            _localAssets[assetId] = 0;
                        }
                    }
                }
            }

            /// <summary>
            /// Bundle references are counted only when ReleaseCompressedData is not set. Asset
            /// references are counted only when AssetBundleOnly is not set, and only when the
            /// global table holds the entry.
            /// </summary>
            private void UpdateLocalReferenceCounts<TAsset>(string assetBundleName, string assetName, AssetBundleLoadOptions options) where TAsset : Object
            {
                SyncLocalReferenceCounts();

                if(!options.HasFlag(AssetBundleLoadOptions.ReleaseCompressedData) &&
                   AssetBundleManager._Refs.ContainsAssetBundle(assetBundleName))
                {
                    if(_localAssetBundles == null)
                    {
                        _localAssetBundles = new Dictionary<string, int>();
                    }

                    if(!_localAssetBundles.ContainsKey(assetBundleName))
                    {
                        _localAssetBundles.Add(assetBundleName, 0);
                    }
                    _localAssetBundles[assetBundleName]++;
                }

                var assetId = AssetBundleManager.GetAssetIdentifier(assetBundleName, assetName);
                if(!options.HasFlag(AssetBundleLoadOptions.AssetBundleOnly) &&
                   AssetBundleManager._Refs.ContainsAsset(assetId))
                {
                    if(_localAssets == null)
                    {
                        _localAssets = new Dictionary<string, int>();
                    }

                    if(!_localAssets.ContainsKey(assetId))
                    {
                        _localAssets.Add(assetId, 0);
                    }
                    _localAssets[assetId]++;
                }
            }

            /// <summary>
            /// Gives back each nonzero count in one call per key, then drops both maps and asks for
            /// a cleanup. A second call returns at once because of the disposed flag.
            /// </summary>
            public override void UnloadAssets()
            {
                if(_disposed)
                {
                    return;
                }

                if(_localAssetBundles != null)
                {
                    foreach(var kv in _localAssetBundles)
                    {
                        var count = kv.Value;
                        if(count == 0)
                        {
                            continue;
                        }
                        AssetBundleManager.ReleaseCompressedData(kv.Key, count);
                    }
                    _localAssetBundles = null;
                }

                if(_localAssets != null)
                {
                    foreach(var kv in _localAssets)
                    {
                        var count = kv.Value;
                        if(count == 0)
                        {
                            continue;
                        }
                        AssetBundleManager.ReleaseLoadedObject(kv.Key, count);
                    }
                    _localAssets = null;
                }

                // Cleanup runs only if some release marked the manager dirty.
                AssetBundleManager.RequestCleanup();
                _disposed = true;
            }

            private AssetBundleLoadOptions _options;
            /// <summary>
            /// Volatile because it is read in the load callback as well as in the context's own
            /// methods.
            /// </summary>
            private volatile bool _disposed;

            private Dictionary<string, int> _localAssetBundles;
            private Dictionary<string, int> _localAssets;

            private void ThrowIfDisposed()
            {
                if(_disposed)
                {
                    throw new ObjectDisposedException("AssetContext");
                }
            }
        }

        /// <summary>
        /// Each call returns a new context with empty counts, so separate contexts release only
        /// their own loads.
        /// </summary>
        public static AssetContext GetContext()
        {
            return GetContext(AssetBundleLoadOptions.Default);
        }

        public static AssetContext GetContext(AssetBundleLoadOptions options)
        {
            return new DefaultAssetContext(options);
        }

        #endregion

        #region Control

        /// <summary>
        /// <para>アセットバンドルのダウンロードが非同期に行われるようになり<c>true</c>、同期的に行われるなら<c>false</c>を返す。
        /// デフォルトでは、非同期ロードが有効になっている。
        /// </para>
        /// </summary>
        public static bool UseAsync { get; set; }

        /// <summary>
        /// <para>非同期ロードが進行中でない場合は1％が、非同期ロードが進行中である場合は
        /// ロード待ちになっている総アセット数に対して、どれだけのアセットがもうロードされたかした
        /// の割合を返す。</para>
        /// </summary>
        public static float TotalProgress
        {
            // These properties just read the shared loading queue's state.
            get
            {
                return _LoadingQueue.TotalProgress;
            }
        }

        /// <summary>
        /// <para>非同期ロードが進行中である場合はロード待ちになっている総アセット数に対して、
        /// 直前のアセットがどれぐらいロード済かの割合を返す。</para>
        /// </summary>
        public static float ItemProgress
        {
            get
            {
                return _LoadingQueue.ItemProgress;
            }
        }

        /// <summary>
        /// <para>ロードを進行中なら<c>true</c>、完了なら<c>false</c>を返す。</para>
        /// </summary>
        public static bool IsLoading
        {
            get
            {
                return _LoadingQueue.IsLoading;
            }
        }

        /// <summary>
        /// <para>ロードをキャンセルする。</para>
        /// </summary>
        public static void CancelAll()
        {
            // Does nothing while the queue has no cancellation source.
            if(_LoadingQueue.CancellationToken != null) _LoadingQueue.CancellationToken.Cancel();
        }

        #endregion

        #region DownloadAll

        /// <summary>
        /// The overloads without onlyNonCached pass true, and those without a handler use
        /// DefaultDownloadErrorHandler.
        /// </summary>
        public static Operation DownloadAll(IEnumerable<string> assetBundleNames)
        {
            return DownloadAll(assetBundleNames, true, DefaultDownloadErrorHandler, CancellationToken.None);
        }

        public static Operation DownloadAll(IEnumerable<string> assetBundleNames, CancellationToken cancellationToken)
        {
            return DownloadAll(assetBundleNames, true, DefaultDownloadErrorHandler, cancellationToken);
        }

        public static Operation DownloadAll(IEnumerable<string> assetBundleNames, AssetBundleDownloadErrorHandler errorHandler)
        {
            return DownloadAll(assetBundleNames, true, errorHandler, CancellationToken.None);
        }

        public static Operation DownloadAll(IEnumerable<string> assetBundleNames,
            AssetBundleDownloadErrorHandler errorHandler, CancellationToken cancellationToken)
        {
            return DownloadAll(assetBundleNames, true, errorHandler, cancellationToken);
        }

        public static Operation DownloadAll(
            IEnumerable<string> assetBundleNames, bool onlyNonCached, AssetBundleDownloadErrorHandler errorHandler, CancellationToken cancellationToken)
        {
            var task = ScriptRunner.Run(DownloadAllImpl(assetBundleNames, onlyNonCached, errorHandler, cancellationToken), cancellationToken);
            return task;
        }

        /// <summary>
        /// Because this is an iterator, the null-handler and cancellation checks run when the
        /// coroutine starts, not when DownloadAll is called.
        /// </summary>
        static IEnumerator DownloadAllImpl(IEnumerable<string> assetBundleNames, bool onlyNonCached, AssetBundleDownloadErrorHandler errorHandler, CancellationToken cancellationToken)
        {
            if(errorHandler == null) throw new ArgumentNullException("errorHandler");

            cancellationToken.ThrowIfCancellationRequested();

            var nDone = 0;
            var loadingOps = new List<Operation>();
            var errorList = new List<Operation>();
            var opNameMapping = new Dictionary<Operation, string>();

            // PreparingData is always set; ForceDownload is added when cached bundles should be
            // downloaded too.
            AssetBundleLoadOptions options = AssetBundleLoadOptions.PreparingData;
            if(!onlyNonCached) options |= AssetBundleLoadOptions.ForceDownload;
            foreach (var abName in assetBundleNames)
            {
                // Bundles already cached are skipped entirely and are not counted in progress.
                if(onlyNonCached && AssetBundleDatabase.IsCached(abName, options)) continue;

                // The callback counts every finished load. On success it drops the name mapping;
                // on failure it leaves the mapping for the error handler to read.
                var load = Load<Object>(abName, null, options, cancellationToken).OnCompleted(op =>
                {
                    if(op.Exception != null)
                    {
                        errorList.Add(op);
                    }
                    else
                    {
                        opNameMapping.Remove(op);
                    }
                    nDone++;
                });

                loadingOps.Add(load);
                opNameMapping.Add(load, abName);
            }

            // Keeps going while any load is still running or any failure is still waiting for its
            // handler. With no loads at all the loop never runs, so the division below never sees
            // zero.
            while(nDone < loadingOps.Count || errorList.Count > 0)
            {
                if (errorList.Count > 0)
                {
                    var errors = errorList.ToArray();
                    errorList.Clear();
                    foreach (var error in errors)
                    {
                        IEnumerator handler = null;
                        try
                        {
                            // The mapping entry is removed here, so after every error is handled
                            // the dictionary should be empty, as asserted below.
                            var name = opNameMapping[error];
                            opNameMapping.Remove(error);

                            AssetBundleMetadata assetBundle = AssetBundleDatabase.Get(name);
                            // The handler may return a coroutine, which is run to the end before
                            // the next error is handled, so handlers never overlap.
                            handler = errorHandler(error.Exception, assetBundle);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                        if(handler != null)
                        {
                            yield return ScriptRunner.Run(handler).AsCoroutine();
                        }
                    }
                }

                var progSum = 0f;
                var count = loadingOps.Count;
                for(var i=0;i<count;i++)
                {
                    progSum += loadingOps[i].Progress;
                }
                // Plain average of each load's progress: three loads at 1, 0.5 and 0 give 0.5.
                var progress = progSum / loadingOps.Count;

                yield return new Progress(progress);
            }
            Dbg.Assert(nDone == (loadingOps.Count), "Done & total should matches.");
            Dbg.Assert(opNameMapping.Count == 0, "Dictionary should be clean.");

            loadingOps.Clear();
            loadingOps = null;
            opNameMapping = null;
        }

        /// <summary>
        /// Only logs, at warning level for network errors and error level otherwise, and returns an
        /// empty coroutine, so the download of other bundles goes on.
        /// </summary>
        private static IEnumerator DefaultDownloadErrorHandler(Exception exception, AssetBundleMetadata assetBundle)
        {
            if(exception is System.Net.WebException)
            {
                Debug.LogWarning(string.Format(
                                "ネットワークエラー：{0}, バージョン {1} \n原因：{2}",
                                                assetBundle.Name, assetBundle.Version, exception.Message));
            }
            else
            {
                Debug.LogError(string.Format(
                                "ダウンロード失敗：{0}, バージョン {1} \n未知のエラー：{2}",
                                                assetBundle.Name, assetBundle.Version, exception.Message));
            }
            yield break;
        }

        #endregion

        #region Loading

        /// <summary>
        /// <para>アセットバンドルを使用するときには、GetContext共新インスタンスを作成した上でロードしてください。
        /// ゲーム全体で使用するアセットの場合は、アセットロードができないシーンでも使用するので、
        /// 呼び出し側の責任でなんとかしてください。</para>
        /// </summary>
        public static TAsset FastLoad<TAsset>(string assetBundleName, string assetName) where TAsset : Object
        {
            // Synchronous path that returns null on any miss. It looks for the asset in the global
            // table, then the bundle, then a cached bundle from the downloader whose version
            // matches the database entry.
            string assetId = GetAssetIdentifier(assetBundleName, assetName);

            TAsset targetAsset;
            AssetBundle assetBundle = null;
            if(!_Refs.TryGetAsset<TAsset>(assetId, out targetAsset))
            {
                if(!_Refs.TryGetAssetBundle(assetBundleName, out assetBundle))
                {
                    AssetBundleMetadata abInfo = AssetBundleDatabase.Get(assetBundleName);
                    if(abInfo == AssetBundleMetadata.None)
                    {
                        return null;
                    }

                    if(!AssetBundleDownloader.IsVersionCached(assetBundleName, abInfo.Version))
                    {
                        return null;
                    }

                    assetBundle = AssetBundleDownloader.GetFromCache(assetBundleName);
                    if(ReferenceEquals(null, assetBundle))
                    {
                        return null;
                    }
                }

                // Runs when the asset was not in the table, using the tracked bundle or the one
                // just loaded from the cache.
                targetAsset = assetBundle.LoadAsset<TAsset>(assetName);
                if(ReferenceEquals(null, targetAsset))
                {
                    // A bundle loaded from the cache here and not tracked would otherwise stay
                    // loaded with nothing referring to it, so it is unloaded with its objects.
                    if(!_Refs.ContainsAssetBundle(assetBundleName))
                    {
                        assetBundle.Unload(true);
                    }
                    return null;
                }
            }
            else
            {
                // The asset is tracked, but the bundle may not be; AddReferences skips a null
                // bundle.
                _Refs.TryGetAssetBundle(assetBundleName, out assetBundle);
            }
            Dbg.Assert(!ReferenceEquals(null, targetAsset), "Fast load cannot failed here.");

            // Adds one reference to the bundle and one to the asset, or starts tracking whichever
            // is new.
            AddReferences(assetBundleName, assetBundle, assetId, targetAsset);

            return targetAsset;
        }

        /// <summary>
        /// アセットを非同期にロードする
        /// </summary>
        public static Operation<TAsset> Load<TAsset>(string assetBundleName, string assetName, AssetBundleLoadOptions options,
            CancellationToken cancellationToken) where TAsset : Object
        {
            // The result is whatever LoadImpl yields last, which can be null when the bundle or
            // asset is missing.
            return ScriptRunner.Run<TAsset>(LoadImpl<TAsset>(assetBundleName, assetName, options, cancellationToken));
        }

        #endregion

        #region Released

        /// <summary>
        /// 圧縮情報だけ解放する
        /// 先読みデータを解放をキャンセルするときに使う
        /// </summary>
        public static void ReleaseCompressedData(string assetBundleName)
        {
            ReleaseCompressedData(assetBundleName, 1);
        }

        /// <summary>
        /// Drops up to count references, stopping early if the bundle is no longer tracked. When
        /// Release reports the last reference gone, the bundle is unloaded with its objects.
        /// Example: count 2 with two references takes count to 1 and then 0, and the second release
        /// unloads.
        /// </summary>
        private static void ReleaseCompressedData(string assetBundleName, int count)
        {
            ThreadSafeInvoke(() =>
            {
                while(_Refs.ContainsAssetBundle(assetBundleName) && (--count >= 0))
                {
                    AssetBundle assetBundle;
                    if(_Refs.Release<AssetBundle>(assetBundleName, out assetBundle))
                    {
                        Dbg.Assert(count == 0, "ReleaseCompressedData: Release more reference than actually exists.");
                        assetBundle.Unload(true);
                    }
                }
            });
        }

        /// <summary>
        /// アセットの解放
        /// </summary>
        public static void ReleaseLoadedObject(string assetBundleName, string assetName)
        {
            // Drops one bundle reference as well as one asset reference.
            ReleaseCompressedData(assetBundleName);

            string assetId = GetAssetIdentifier(assetBundleName, assetName);
            ReleaseLoadedObject(assetId, 1);
        }

        /// <summary>
        /// Same loop as for bundles. Releasing an asset's last reference only marks the manager
        /// dirty; memory is reclaimed later by DelayedCleanup.
        /// </summary>
        private static void ReleaseLoadedObject(string assetId, int count)
        {
            ThreadSafeInvoke(() =>
            {
                while(_Refs.ContainsAsset(assetId) && (--count >= 0))
                {
                    if(_Refs.Release<Object>(assetId))
                    {
                        Dbg.Assert(count == 0, "ReleaseLoadedObject: Release more reference than actually exists.");
                        _Dirty = true;
                    }
                }
            });
        }

        #endregion

        #region Load implementation

        /// <summary>
        /// 非同期ロード、または同期ロード
        /// </summary>
        private static IEnumerator LoadImpl<TAsset>(
            string assetBundleName, string assetName, AssetBundleLoadOptions options,
            CancellationToken cancellationToken) where TAsset : Object
        {
            // The synchronous FastLoad is tried only with Cache set and neither ForceDownload nor
            // UseUnityCache.
            TAsset targetAsset;
            if(options.HasFlag(AssetBundleLoadOptions.Cache) &&
               !options.HasFlag(AssetBundleLoadOptions.ForceDownload) &&
               !options.HasFlag(AssetBundleLoadOptions.UseUnityCache))
            {
                targetAsset = FastLoad<TAsset>(assetBundleName, assetName);
                if(!ReferenceEquals(null, targetAsset))
                {
                    yield return targetAsset;
                    yield break;
                }
            }

            string assetId = GetAssetIdentifier(assetBundleName, assetName);

            // Locks are taken bundle first, then asset, so loads of the same asset run one at a
            // time. Each lock is tied to cancellation so a canceled load still frees it.
            Parallel.Lock assetBundleLock = Parallel.AcquireLock(assetBundleName);
            if(!assetBundleLock.IsAcquired)
            {
                yield return ScriptRunner.StartCoroutine(assetBundleLock.Acquire().ContinueWith(() =>
                {
                    cancellationToken.Register(() => assetBundleLock.Release());
                }));
            }
            else
            {
                cancellationToken.Register(() => assetBundleLock.Release());
            }

            Parallel.Lock assetLock = Parallel.AcquireLock(assetId);
            if(!assetLock.IsAcquired)
            {
                yield return ScriptRunner.StartCoroutine(assetLock.Acquire().ContinueWith(() =>
                {
                    cancellationToken.Register(() => assetLock.Release());
                }));
            }
            else
            {
                cancellationToken.Register(() => assetLock.Release());
            }

            // Checked only after both locks are held and registered for release.
            cancellationToken.ThrowIfCancellationRequested();

            Exception exception = null;
            // True means the reference table already served the request and the queue is skipped.
            bool useCache = TryLoadByGlobalCachePolicy<TAsset>(assetBundleName, assetName, options, out targetAsset);
            if(!useCache)
            {
                var done = false;
                // The callback records the outcome. A missing bundle or missing asset only logs a
                // warning and yields null; cancellation and other failures become exceptions
                // thrown after the locks are released.
                _LoadingQueue.Enqueue<TAsset>(assetBundleName, assetName, options, cancellationToken, (task, assetBundle, asset) =>
                {
                    done = true;
                    if(task.Success)
                    {
                        targetAsset = (TAsset)asset;
                        AddReferences(assetBundleName, assetBundle, assetId, asset);
                    }
                    else if(task.Status == JobStatus.MissingAssetBundle)
                    {
                        Debug.LogWarning(string.Format("指定したアセットバンドルのダウンロードが失敗しました：{0}\nデータベースに存在していないかもしれません。",
                            assetBundleName));
                    }
                    else if(task.Status == JobStatus.MissingAsset)
                    {
                        Debug.LogWarning(string.Format("アセットバンドル{0}の中に{1}というアセットが存在していません。",
                            assetBundleName, assetName));
                    }
                    else if(task.IsCanceled)
                    {
                        exception = new OperationCanceledException();
                    }
                    else if(!task.IsCanceled)
                    {
                        exception = new System.Net.WebException(task.ErrorMessage);
                    }
                });
                // Reports this item's progress from the queue on each step until the callback
                // runs.
                while(!done)
                {
                    var prog = _LoadingQueue.QueryProgress(assetBundleName, assetName);
                    yield return new Progress(prog);
                }
            }

            // Released in the reverse order of acquiring.
            assetLock.Release();
            assetBundleLock.Release();

            if(exception != null) throw exception;
            yield return targetAsset;
        }

        /// <summary>
        /// A null bundle or asset is skipped, so callers can pass whichever they have.
        /// </summary>
        private static void AddReferences(string assetBundleName, AssetBundle assetBundle, string assetId, Object asset)
        {
            if(!ReferenceEquals(null, assetBundle))
            {
                if(_Refs.ContainsAssetBundle(assetBundleName))
                {
                    _Refs.AddAssetBundleRef(assetBundleName);
                }
                else
                {
                    _Refs.TrackAssetBundle(assetBundleName, assetBundle);
                }
            }

            if(!ReferenceEquals(null, asset))
            {
                if(_Refs.ContainsAsset(assetId))
                {
                    _Refs.AddAssetRef(assetId);
                }
                else
                {
                    _Refs.TrackAsset(assetId, asset);
                }
            }
        }

        /// <summary>
        /// アセットバンドル、またはアセットが、キャッシュストラテジに適合するならキャッシュをロードして返す
        /// </summary>
        /// <returns>trueなら、ロードが完了し、targetAssetを使用できる。</returns>
        private static bool TryLoadByGlobalCachePolicy<TAsset>(string assetBundleName, string assetName, AssetBundleLoadOptions options,
                out TAsset asset) where TAsset : Object
        {
            // Picks among reusing the tracked asset, reusing the tracked bundle with one more
            // reference, or returning false so LoadImpl queues a download or load.
            TAsset targetAsset = null;
            AssetBundleMetadata assetBundleInfo = AssetBundleDatabase.Get(assetBundleName);
            string assetId = GetAssetIdentifier(assetBundleName, assetName);

            var dt = new DecisionTable();

            //キャッシュ済みチェック
            {
                //アセットバンドルをロードする必要があるか
                var needDownloadAssetBundle = false;

                //アセットをロードする必要があるか
                var needLoadAsset = false;

                //キャッシュから使用したか
                var cacheHit = false;

                //* キャッシュ済みのアセットを使用する
                Action useCachedAsset = () =>
                {
                    if(_Refs.TryGetAsset(assetId, out targetAsset))
                    {
                        _Refs.AddAssetRef(assetId);
                        cacheHit = true;
                    }
                    else
                    {
                        Dbg.Assert(false, "Get from cache should not failed.");
                    }
                };

                //* キャッシュ済みのアセットバンドルを使用する
                Action useCachedAssetBundle = () =>
                {
                    _Refs.AddAssetBundleRef(assetBundleName);
                    cacheHit = true;
                };

                //条件1：アセットがキャッシュに入っているか
                var cond1 = dt.AddCondition(() => _Refs.ContainsAsset(assetId));

                //条件2：リソースがキャッシュに入っているか
                var cond2 = dt.AddCondition(() => _Refs.ContainsAssetBundle(assetBundleName));

                //条件3：ローカルキャッシュに存在するか
                var cond3 = dt.AddCondition(() => Caching.IsVersionCached(assetBundleInfo.DownloadUrl, assetBundleInfo.Version));

                //条件4：ローカルキャッシュに入れるか
                var cond4 = dt.AddCondition(() => options.HasFlag(AssetBundleLoadOptions.Cache));

                //条件5：強制ダウンロードするか
                var cond5 = dt.AddCondition(() => options.HasFlag(AssetBundleLoadOptions.ForceDownload));

                //条件6：圧縮のハンドルを捨てるか
                var cond6 = dt.AddCondition(() => options.HasFlag(AssetBundleLoadOptions.ReleaseCompressedData));

                //条件7：アセットバンドルのみロードするか
                var cond7 = dt.AddCondition(() => options.HasFlag(AssetBundleLoadOptions.AssetBundleOnly));

                //条件8：ダウンロードもロードも不要か
                var cond8 = dt.AddCondition(() => !(needLoadAsset || needDownloadAssetBundle));


                //* Asset Bundleをダウンロードしなおす
                dt.MakeDecision(() => needDownloadAssetBundle = true)

                //キャッシュ禁止
                    .When(cond5.IsTrue)

                //ローカルの状態とリモートが合致しない
                    .When(cond4.IsTrue, cond3.IsFalse)

                //圧縮を解放した情報を取り出す
                    .When(cond2.IsTrue, cond6.IsTrue)

                //キャッシュになく、圧縮データを保持する
                    .When(cond2.IsFalse, cond6.IsFalse)

                //キャッシュにデータがなく、圧縮データを解放する
                    .When(cond2.IsFalse, cond6.IsTrue, cond1.IsFalse);


                //* Asset Bundleの中から対象のアセットをロードする
                dt.MakeDecision(() => needLoadAsset = true)

                    .When(cond5.IsTrue)

                //キャッシュにアセットがなければ
                    .When(cond1.IsFalse)

                //アセットバンドルをロードのみは除外
                    .Except(cond7.IsTrue);


                //*  キャッシュから使用する
                dt.MakeDecision(useCachedAsset)
                .When(cond8.IsTrue)
                .Except(cond7.IsTrue);

                    //Asset Bundleのキャッシュがあり、ロードが不要な場合
                dt.MakeDecision(useCachedAssetBundle)
                .When(cond8.IsTrue, cond2.IsTrue);

                dt.Execute();
                // A bundle-only hit returns true with a null asset.
                asset = cacheHit ? targetAsset : null;
                return cacheHit;
            }
        }

        /// <summary>
        /// Yields null when the id is not tracked.
        /// </summary>
        private static TAsset GetAsset<TAsset>(string assetId) where TAsset : Object
        {
            TAsset target;
            _Refs.TryGetAsset(assetId, out target);
            return target;
        }

        #endregion

        private static void RequestCleanup()
        {
            // Deferred to the main thread when needed, because the cleanup starts a coroutine.
            ThreadSafeInvoke(StartCleanup);
        }

        private static void StartCleanup()
        {
            if(_Dirty)
            {
                ScriptRunner.StartCoroutine(DelayedCleanup());
            }
        }

        private static IEnumerator DelayedCleanup()
        {
            // Waits for the end of the frame and then unloads unused assets. The flag is cleared
            // only after the unload finishes.
            yield return new WaitForEndOfFrame();
            yield return Resources.UnloadUnusedAssets();
            _Dirty = false;
        }

        private static string GetAssetIdentifier(string assetBundleName, string assetName)
        {
            // Example: bundle "chara" with asset "face" gives "chara/:face".
            return string.Format("{0}/:{1}", assetBundleName, assetName);
        }

        #region Thread safe

        /// <summary>
        /// Code on the main thread runs at once; other threads queue the action for
        /// DispatchOperations.
        /// </summary>
        private static void ThreadSafeInvoke(Action action)
        {
            if(!Object.Equals(Thread.CurrentThread, _MainThread))
            {
                Post(action);
            }
            else
            {
                action();
            }
        }

        private static void Post(Action postAction)
        {
            lock(((ICollection)_PendingPostActions).SyncRoot)
            {
                _PendingPostActions.Add(postAction);
            }
        }

        private static Thread _MainThread;
        /// <summary>
        /// Set when an asset's last reference is released, and cleared after the unused-asset
        /// sweep.
        /// </summary>
        private static bool _Dirty;
        private static List<Action> _PendingPostActions = new List<Action>();

        #endregion

        /// <summary>
        /// Also handed out through ServiceLocator as the AssetReferences service, registered in the
        /// static constructor.
        /// </summary>
        private static AssetReferences _Refs = new AssetReferences();
        private static LoadingQueue _LoadingQueue = new LoadingQueue();
    }
}
