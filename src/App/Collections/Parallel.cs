/*
 * Runs many coroutines through Unity's script runner while capping how many run at once, and
 * provides name-based locks that coroutines can wait on. _Workers is a pool of free slots shared
 * by every RunAll call and sized by ParallelDegree. On a single processor, routines run one after
 * another, each still holding a shared worker.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Beltelio.Diagnostics;
using UnityEngine;

namespace Beltelio.Collections
{
	public static class Parallel
	{
		static int _Workers;	// remaining workers
		static int _ParallelDegree;
		static HashSet<string> _Locks = null;

		static Parallel()
		{
			// Setting the degree also seeds _Workers; with 4 processors both the degree and the
			// initial worker count are 8.
			ParallelDegree = SystemInfo.processorCount * 2;
			IsEnabled = SystemInfo.processorCount > 1;
		}

		public static int ParallelDegree
		{
			get
			{
				return _ParallelDegree;
			}
			set
			{
				if (value <= 0)
					throw new ArgumentOutOfRangeException("value", value, "Parallel degree should be greater than zero.");
				
				if (_ParallelDegree != value)
				{
					// Shifts the free workers by the change so that running routines can still
					// give theirs back. For example, lowering the degree from 8 to 6 with 3 in use
					// takes free workers from 5 down to 3.
					int diff = value - _ParallelDegree;
					_ParallelDegree = value;
					_Workers += diff;
				}
			}
		}

		public static bool IsEnabled
		{
			get;
			set;
		}

		public static IEnumerator RunAll(IEnumerable<IEnumerator> routines)
		{
			return RunAll(routines, CancellationToken.None);
		}

		public static IEnumerator RunAll(IEnumerable<IEnumerator> routines, CancellationToken cancellationToken)
		{
			if (routines == null)
				throw new ArgumentNullException("routineFactory");
			
			if (cancellationToken.IsCancellationRequested)
				yield break;

			// Sequential path: each routine is awaited to completion while it holds one shared
			// worker.
			if (!IsEnabled)
			{
				foreach (IEnumerator routine in routines)
				{
					if (cancellationToken.IsCancellationRequested)
						yield break;
					
					if (routine == null)
						continue;

					while (_Workers <= 0)
					{
						yield return null;
					}

					_Workers--;
					yield return ScriptRunner.StartCoroutine(routine);
					_Workers++;
				}
				yield break;
			}

			int runningCount = 0;
			using (IEnumerator<IEnumerator> routineEnumerator = routines.GetEnumerator())
			{
				while (true)
				{
					while (_Workers <= 0)
						yield return null;
					
					if (cancellationToken.IsCancellationRequested)
						yield break;

					// A worker is reserved before the next routine is pulled, and handed back when
					// the sequence has ended or yields null.
					_Workers--;
					if (routineEnumerator.MoveNext())
					{
						IEnumerator routine = routineEnumerator.Current;
						if (routine == null)
						{
							_Workers++;
							continue;
						}

						runningCount++;
						// Each routine runs as its own coroutine. Its continuation frees the
						// worker and lowers runningCount, which RunAll waits on before it ends;
						// cancellation only stops new routines from starting.
						ScriptRunner.StartCoroutine(routine.ContinueWith(() =>
						                                                 {
																			 _Workers++;
																			 runningCount--;
																		 }));
					}
					else
					{
						_Workers++;
						break;
					}
				}

				while (runningCount > 0)
				{
					yield return null;
				}
			}
		}

		public static Lock AcquireLock(string lockName)
		{
			return new Lock(lockName);
		}

		/// <summary>
		/// Holds a name in the shared _Locks set; the constructor takes the name at once if it is
		/// free.
		/// </summary>
		public struct Lock
		{
			private readonly string _name;
			private bool _acquired;

			public Lock(string name)
			{
				if (name == null) throw new ArgumentNullException("name");

				_name = name;

				if (_Locks == null)
				{
					_Locks = new HashSet<string>();
				}

				_acquired = _Locks.Add(_name);
			}
			
			public bool IsAcquired
			{
				// Retries the claim on every read, so a false result can turn true once the name
				// is released.
				get { return _acquired || (_acquired = _Locks.Add(_name)); }
			}

			/// <summary>
			/// Yields frame by frame while another holder has the name, then adds the name.
			/// </summary>
			public IEnumerator Acquire()
			{
				if (IsAcquired) yield break;

				while (_Locks.Contains(_name))
				{
					yield return null;
				}

				_Locks.Add(_name);
				yield break;
			}

			public void Release()
			{
				_Locks.Remove(_name);
			}
		}
	}
}
