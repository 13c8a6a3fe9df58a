/*
 * Loads one asset bundle, and optionally one named asset from it, as a Unity coroutine, reporting
 * Progress and finishing by passing a status and any results to its callback. Instances come from
 * ObjectPool: Obtain calls Reset, Initialize fills the fields, Load runs, and Return calls
 * Cleanup. A bundle already tracked in AssetReferences is reused unless ForceDownload is set.
 * Otherwise it is fetched through Unity's WWW or through AssetBundleDownloader, and the loading
 * queue reads Progress while that runs.
 */
using System;
using System.IO;
using System.Collections;

using Beltelio.Collections;
using Beltelio.Diagnostics;
using Beltelio.Practices.ServiceLocation;
using Beltelio.Util;

using UnityEngine;
using Object = UnityEngine.Object;

namespace Beltelio.Assets
{
	internal class LoadWorkItem : IReusable
	{
		private LoadWorkItem()
		{
		}

		/// <summary>
		/// Called by ObjectPool.Return, so a pooled item no longer keeps the token and the callback
		/// referenced.
		/// </summary>
		void IReusable.Cleanup()
		{
			CancellationToken = CancellationToken.None;
			Callback = null;
		}

		/// <summary>
		/// Called by ObjectPool.Obtain before Initialize, which returns Status to NotCompleted.
		/// </summary>
		void IReusable.Reset()
		{
			Url = AssetName = null;
			Version = 0;
			Progress = 0.0f;
			Options = AssetBundleLoadOptions.None;
			Status = JobStatus.NotCompleted;
		}

		/// <summary>
		/// Factory handed to ObjectPool by PoolActivator. The constructor is private, so instances
		/// come only from this method.
		/// </summary>
		private static LoadWorkItem Create()
		{
			return new LoadWorkItem();
		}
		
		public AssetBundleLoadOptions Options
		{
			get;
			private set;
		}

		public CancellationToken CancellationToken
		{
			get;
			private set;
		}

		public string Url
		{
			get;
			private set;
		}

		public int Version
		{
			get;
			private set;
		}

		public string AssetName
		{
			get;
			private set;
		}

		public Type AssetType
		{
			get;
			private set;
		}

		public AssetLoadCallback Callback
		{
			get;
			private set;
		}

		/// <summary>
		/// Runs from 0 to 1 across both phases; Load shows how download and asset loading each fill
		/// half when an asset is requested.
		/// </summary>
		public float Progress
		{
			get;
			private set;
		}

		public bool Success
		{
			get { return Status == JobStatus.Success; }
		}

		public string ErrorMessage
		{
			get;
			private set;
		}

		public JobStatus Status
		{
			get;
			set;
		}

		public bool IsCanceled
		{
			get { return Status == JobStatus.Canceled; }
		}

		/// <summary>
		/// Returns this so the call can be chained directly after ObjectPool.Obtain.
		/// </summary>
		public LoadWorkItem Initialize(string url, int version, string assetName, Type assetType, AssetBundleLoadOptions options, CancellationToken cancellationToken, AssetLoadCallback callback)
		{
			Dbg.Assert(
				!string.IsNullOrEmpty(assetName) || options.HasFlag(AssetBundleLoadOptions.AssetBundleOnly),
				"LoadWorkItem.Initialize: assetName should exists unless under asset bundle only mode.");
			Dbg.Assert(
				callback != null,
				"LoadWorkItem.Initialize: callback should not be null.");
			Dbg.Assert(
				assetType == typeof(Object) || assetType.IsSubclassOf(typeof(Object)),
				"LoadWorkItem.Initialize: asset should be subclass of UnityEngine.Object.");

			Url = url;
			Version = version;
			AssetName = assetName;
			AssetType = assetType;
			CancellationToken = cancellationToken;
			Callback = callback;
			// When both ReleaseCompressedData and AssetBundleOnly are set without Cache, the
			// options collapse to None, and Load then reports the item as Canceled without
			// downloading.
			Options = (options.HasFlag(AssetBundleLoadOptions.ReleaseCompressedData | AssetBundleLoadOptions.AssetBundleOnly) &&
				!options.HasFlag(AssetBundleLoadOptions.Cache)) ? AssetBundleLoadOptions.None : options;

			// An empty asset name forces bundle-only mode, so Load skips the asset phase and
			// counts success as having no asset.
			if (string.IsNullOrEmpty(AssetName))
			{
				Options |= AssetBundleLoadOptions.AssetBundleOnly;
			}

			return this;
		}

		public IEnumerator Load()
		{
			Dbg.Assert(Options != AssetBundleLoadOptions.None,
				"LoadWorkItem.Load: Options should not be None. Current work item may not be initialized.");

			// An Options value of None also marks an item that was never initialized, and it is
			// treated the same as cancellation.
			if (CancellationToken.IsCancellationRequested || Options == AssetBundleLoadOptions.None)
			{
				Status = JobStatus.Canceled;
				Callback(this, null, null);
				yield break;
			}
			
			bool cache = Options.HasFlag(AssetBundleLoadOptions.Cache);
			bool force = Options.HasFlag(AssetBundleLoadOptions.ForceDownload);
			bool unload = Options.HasFlag(AssetBundleLoadOptions.ReleaseCompressedData);
			bool abOnly = Options.HasFlag(AssetBundleLoadOptions.AssetBundleOnly);
			bool unity = Options.HasFlag(AssetBundleLoadOptions.UseUnityCache);

			// When an asset is requested there are two phases: download maps to 0..0.5 and asset
			// loading to 0.5..1. For example, download progress 0.6 reports 0.3, and request
			// progress 0.4 reports (1 + 0.4) / 2 = 0.7.
			int phaseCount = (abOnly || string.IsNullOrEmpty(AssetName)) ? 1 : 2;

			AssetReferences reference = ServiceLocator.Current.GetInstance<AssetReferences>();
			// The tracking key is the URL's file name without its extension, so a path ending in
			// ui.bundle gives ui.
			string assetBundleName = Path.GetFileNameWithoutExtension(new Uri(Url).LocalPath);

			AssetBundle assetBundle;
			if (force || !reference.TryGetAssetBundle(assetBundleName, out assetBundle))
			{
				if (unity)
				{
					WWW download;
					if (cache)
					{
						Dbg.Assert(Caching.enabled, "LoadWorkItem.Load: Try use caching but not available.");
						// Waits frame by frame until Unity's cache is ready before querying it.
						while (!Caching.ready)
						{
							yield return null;
						}

						// With ForceDownload, a cached copy of this version is invalidated before
						// loading.
						if (Caching.IsVersionCached(Url, Version) && force)
						{
							yield return ScriptRunner.StartCoroutine(InvalidateCache(Url, Version));
						}
						
						Debug.LogError("Not Use!!!!");
						download = WWW.LoadFromCacheOrDownload(Url, Version);
					}
					else
					{
						download = new WWW(Url);
					}

					while (!download.isDone)
					{
						Progress = download.progress / phaseCount;
						yield return null;
					}
					
					// If cancellation arrives after a successful download, the bundle and its
					// loaded objects are unloaded before the callback, so the caller receives
					// nothing to release.
					if (CancellationToken.IsCancellationRequested && download.error == null)
					{
						download.assetBundle.Unload(true);
						Status = JobStatus.Canceled;
						download.Dispose();
						Callback(this, null, null);
						yield break;
					}

					if (download.error != null)
					{
						ErrorMessage = download.error;
						Status = JobStatus.NetworkError;
						download.Dispose();
						Callback(this, null, null);
						yield break;
					}
					
					assetBundle = download.assetBundle;
					download.Dispose();
				}
				else
				{
					// With both ForceDownload and Cache, the cached copy is deleted so that
					// BeginDownload fetches the bundle again.
					if (cache && force)
					{
						AssetBundleDownloader.DeleteFromCache(assetBundleName);
					}

					// Start download, with progress tracking
					IAsyncOperation download = AssetBundleDownloader.BeginDownload(Url, Version, cache);
					while (!download.IsCompleted)
					{
						Progress = download.Progress / phaseCount;
						yield return null;
					}
					
					// Obtain asset bundle immediately 
					// Even with error, may have partial results (e.g. dependency load error)
					Exception error = null;
					try
					{
						assetBundle = AssetBundleDownloader.EndDownload(download);
					}
					catch (Exception ex)
					{
						error = ex;
						assetBundle = null;
					}

					// We would like to release bundle as soon as possible, so check whether 
					// operation is canceled before error
					if (CancellationToken.IsCancellationRequested)
					{
						if (assetBundle != null)
						{
							assetBundle.Unload(true);
						}

						Status = JobStatus.Canceled;
						Callback(this, null, null);
						yield break;
					}

					// Convert download error to NetworkError
					if (error != null)
					{
						ErrorMessage = error.Message;
						Status = JobStatus.NetworkError;
						Callback(this, null, null);
						yield break;
					}
				}
			}

			Object asset = null;

			// Second phase: loads the named asset of AssetType asynchronously from the bundle.
			if (!abOnly)
			{
				AssetBundleRequest request = assetBundle.LoadAssetAsync(AssetName, AssetType);
				while (!request.isDone)
				{
					Progress = (1.0f + request.progress) / phaseCount;
					yield return null;
				}
				asset = request.asset;
			}

			AssetBundle tracked;
			// ReleaseCompressedData unloads the bundle but keeps its loaded objects. The exception
			// is when the bundle is the very instance AssetReferences tracks; that one is left
			// alone. In the unloaded case the callback receives a null bundle.
			if (unload && !(reference.TryGetAssetBundle(assetBundleName, out tracked) && object.ReferenceEquals(tracked, assetBundle)))
			{
				assetBundle.Unload(false);
				assetBundle = null;
			}

			Progress = 1.0f;

			// Success means either bundle-only mode with no asset, or asset mode with a non-null
			// asset; asset mode with a null asset gives MissingAsset.
			bool success = abOnly == object.ReferenceEquals(null, asset);
			if (success)
			{
				Status = JobStatus.Success;
			}
			else
			{
				Status = JobStatus.MissingAsset;
			}
			Callback(this, assetBundle, asset);
		}

		/// <summary>
		/// Repeats the request with CRC values 1, 2, 3 and so on, waiting for each, until a request
		/// reports an error.
		/// </summary>
		IEnumerator InvalidateCache(string url, int version)
		{
			uint dummy_crc = 0;
			WWW www;
			do
			{
				++dummy_crc;
				Debug.LogError("Not Use!!!!");
				www = WWW.LoadFromCacheOrDownload(url, version, dummy_crc);
				yield return www;
			}
			while (www.error == null);
		}

		/// <summary>
		/// ObjectPool.InitializePool constructs this when it is registered as LoadWorkItem's
		/// activator. It creates a pool of 32 slots that uses the private factory.
		/// </summary>
		internal class PoolActivator
		{
			public PoolActivator()
			{
				ObjectPool<LoadWorkItem>.Initialize(LoadWorkItem.Create, 32);
			}
		}
	}
}
