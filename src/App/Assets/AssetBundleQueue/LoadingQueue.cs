/*
 * Runs batches of asset load requests as coroutines with limited concurrency and reports progress
 * for the whole batch and for each item. Enqueue wraps each request in a pooled LoadWorkItem and a
 * Job. When the queue is idle, Enqueue starts BeginWork, then Parallel.RunAll over the lazily
 * produced Jobs sequence, then Cleanup. Status moves from Idle to SchedulingJobs to
 * WaitingForCompletion, and returns to Idle once every job is counted in _loadedCount. Each job
 * index is its position in _jobs, which is cleared only when a batch ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Beltelio.Collections;
using Beltelio.Diagnostics;
using Beltelio.Practices.ServiceLocation;

using Object = UnityEngine.Object;

namespace Beltelio.Assets
{
	internal class LoadingQueue
	{
		/// <summary>
		/// Counts finished, skipped and released jobs in the current batch; Cleanup waits for this
		/// to reach _jobs.Count.
		/// </summary>
		int _loadedCount;
		/// <summary>
		/// Next position in _jobs that Jobs will hand out. It persists, so a later RunAll continues
		/// where the previous one stopped.
		/// </summary>
		int _schedulerIndex;
		LoadingQueueStatus _status;

		float _totalProgress;
		float _itemProgress;

		/// <summary>
		/// Indices of jobs whose Load has started and not yet been released; the progress queries
		/// read only these.
		/// </summary>
		List<int> _loadingJobIndices = new List<int>();
		List<Job> _jobs = new List<Job>();

		private enum LoadingQueueStatus
		{
			Idle,
			SchedulingJobs,
			WaitingForCompletion
		}

		public LoadingQueue()
		{

		}

		public bool IsLoading
		{
			get { return _status != LoadingQueueStatus.Idle; }
		}

		/// <summary>
		/// Recomputed on every read while loading. After a batch ends it stays at 1.
		/// </summary>
		public float TotalProgress
		{
			get
			{
				if (IsLoading)
				{
					UpdateProgress();
				}

				return _totalProgress;
			}
		}

		public float ItemProgress
		{
			get
			{
				if (IsLoading)
				{
					UpdateProgress();
				}

				return _itemProgress;
			}
		}

		/// <summary>
		/// Queue-wide token that BeginWork replaces at the start of each batch; Jobs checks it
		/// before scheduling each job.
		/// </summary>
		public CancellationToken CancellationToken
		{
			get;
			private set;
		}

		public void Enqueue(
			string assetBundleName,
			string assetName,
			Type assetType,
			AssetBundleLoadOptions options,
			CancellationToken cancellationToken,
			AssetLoadCallback callback)
		{
			AssetBundleMetadata assetBundle = AssetBundleDatabase.Get(assetBundleName);
			LoadWorkItem workItem = ObjectPool<LoadWorkItem>.Obtain();
			workItem.Initialize(assetBundle.DownloadUrl, assetBundle.Version, assetName, assetType, options, cancellationToken, callback);
			// A bundle missing from the database is reported to the callback at once with
			// MissingAssetBundle and never enters _jobs.
			if (assetBundle == AssetBundleMetadata.None)
			{
				Dbg.Assert(true, assetBundleName + " is not in the asset bundle list.");
				workItem.Status = JobStatus.MissingAssetBundle;
				callback(workItem, null, null);
				return;
			}

			_jobs.Add(new Job(this, _jobs.Count, workItem, assetBundleName, assetName));

			// While the status is SchedulingJobs, the running Jobs loop rereads _jobs.Count on
			// each pass and picks up the new job itself. Once that loop has ended, a second RunAll
			// is started to drain the rest.
			if (_status == LoadingQueueStatus.Idle)
			{
				ScriptRunner.StartCoroutine(
					BeginWork().ContinueWith(Parallel.RunAll(Jobs())
						.ContinueWith(Cleanup()))
					);
			}
			else if (_status == LoadingQueueStatus.WaitingForCompletion)
			{
				ScriptRunner.StartCoroutine(Parallel.RunAll(Jobs()));
			}
		}
		
		IEnumerator BeginWork()
		{
			_loadedCount = 0;
			_schedulerIndex = 0;
			_itemProgress = 0;
			_totalProgress = 0;
			CancellationToken = new CancellationToken();
			_status = LoadingQueueStatus.SchedulingJobs;

			// the coroutine scheduler of Unity will begin the coroutine next frame,
			// we want that coroutine to begin after yield return statement 
			yield return null;
		}

		public void Enqueue<TAsset>(
			string assetBundleName,
			string assetName,
			AssetBundleLoadOptions options,
			CancellationToken cancellationToken,
			AssetLoadCallback callback)
			where TAsset : Object
		{
			Enqueue(assetBundleName, assetName, typeof(TAsset), options, cancellationToken, callback);
		}

		/// <summary>
		/// Scans only the running jobs, so it returns 0 both before a request starts and after it
		/// is released.
		/// </summary>
		public float QueryProgress(string assetBundleName, string assetName)
		{
			int count = _loadingJobIndices.Count;
			for (int i = 0; i < count; ++i)
			{
				int index = _loadingJobIndices[i];
				Job job = _jobs[index];
				if (assetBundleName == job.AssetBundleName && assetName == job.AssetName)
				{
					return job.WorkItem.Progress;
				}
			}

			return 0f;
		}

		/// <summary>
		/// Parallel.RunAll consumes this lazily, pulling the next job only when a worker is free.
		/// </summary>
		IEnumerable<IEnumerator> Jobs()
		{
			while (_schedulerIndex < _jobs.Count)
			{
				// We want to cancel immediately, and not future works underneath, so we release them now.
				if (CancellationToken.IsCancellationRequested)
				{
					// The remaining jobs are released and counted as loaded so that Cleanup can
					// still reach _jobs.Count.
					for (int i = _schedulerIndex; i < _jobs.Count; ++i)
					{
						Job.Release(_jobs[i]);
						++_loadedCount;
					}

					_schedulerIndex = _jobs.Count;
					break;
				}

				Job job = _jobs[_schedulerIndex];
				// A job canceled by its own token is not run, but it is still counted as loaded.
				if (!job.WorkItem.CancellationToken.IsCancellationRequested)
				{
					yield return Job.Run(job);
				}
				else
				{
					++_loadedCount;
				}

				++_schedulerIndex;
			}

			_status = LoadingQueueStatus.WaitingForCompletion;
		}

		/// <summary>
		/// Waits until every job in the batch is counted, then resets to Idle so that the next
		/// Enqueue starts a new batch.
		/// </summary>
		IEnumerator Cleanup()
		{
			while (_loadedCount < _jobs.Count)
			{
				yield return null;
			}

			_jobs.Clear();
			_totalProgress = 1.0f;
			_itemProgress = 1.0f;
			_status = LoadingQueueStatus.Idle;
		}

		/// <summary>
		/// Item progress is the mean over running jobs, and total progress adds the finished share
		/// to their weighted part. For example, with 10 jobs, 4 loaded and 2 running at 0.5 and
		/// 0.3, item progress is 0.4 and total progress is 4/10 + 0.4 * 2/10 = 0.48.
		/// </summary>
		void UpdateProgress()
		{
			_itemProgress = 0;
			if (_loadingJobIndices.Count > 0)
			{
				float totalProgress = 0f;
				int count = _loadingJobIndices.Count;
				for (int i = 0; i < count; ++i)
				{
					int index = _loadingJobIndices[i];
					LoadWorkItem loadItem = _jobs[index].WorkItem;
					totalProgress += loadItem.Progress;
				}

				_itemProgress = totalProgress / count;
			}
			
			_totalProgress = (float)_loadedCount / _jobs.Count + _itemProgress * ((float)_loadingJobIndices.Count / _jobs.Count);
		}

		/// <summary>
		/// Value type that pairs a work item with its owning queue and its index in _jobs.
		/// </summary>
		private struct Job
		{
			readonly string _assetBundleName;
			readonly string _assetName;
			readonly LoadingQueue _queue;
			readonly int _jobIndex;
			LoadWorkItem _workItem;

			public Job(LoadingQueue queue, int index, LoadWorkItem workItem, string abName, string assetName)
			{
				_queue = queue;
				_jobIndex = index;
				_workItem = workItem;
				_assetBundleName = abName;
				_assetName = assetName;
			}

			public LoadWorkItem WorkItem
			{
				get { return _workItem; }
			}

			public string AssetBundleName
			{
				get { return _assetBundleName; }
			}

			public string AssetName
			{
				get { return _assetName; }
			}

			/// <summary>
			/// Wraps Load so that After registers the index in _loadingJobIndices, and ContinueWith
			/// releases the item and counts it as loaded when it completes.
			/// </summary>
			public static IEnumerator Run(Job job)
			{
				return job._workItem.Load()
					.After(() => job._queue._loadingJobIndices.Add(job._jobIndex))
					.ContinueWith(() =>
					{
						Release(job);
						job._queue._loadedCount++;
					});
			}

			/// <summary>
			/// Returns the work item to the pool and removes its index from the list of running
			/// jobs.
			/// </summary>
			public static void Release(Job job)
			{
				ObjectPool<LoadWorkItem>.Return(job._workItem);
				job._workItem = null;
				bool removed = job._queue._loadingJobIndices.Remove(job._jobIndex);
				Dbg.Assert(removed, "Job.Release: fail remove index.");
			}
		}
	}
}
