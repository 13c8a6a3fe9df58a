/*
 * Keeps a fixed-size array of reusable instances for each type, so callers can Obtain and Return
 * objects instead of allocating new ones. Each ObjectPool<T> is set up either by an explicit
 * Initialize call or lazily by the non-generic ObjectPool, which constructs the activator type
 * registered for T through assembly-level PoolActivatorAttribute entries. Obtain calls Reset on
 * each instance it hands out, and Return calls Cleanup before storing one. ShutdownAll runs the
 * Shutdown of every generic pool, which each pool registers from its static constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Beltelio.Diagnostics;
using UnityEngine;

namespace Beltelio.Collections
{
	public static class ObjectPool<TReusable>
		where TReusable : class, IReusable
	{
		/// <summary>
		/// Guards Initialize, Drain and Shutdown; Obtain and Return do not take this lock.
		/// </summary>
		private static readonly object _Lock = new object();

		/// <summary>
		/// A null slot means empty, and a null array means the pool is not initialized.
		/// </summary>
		private static ObjectHandle[] _Pool;
		private static Func<TReusable> _Factory;

		/// <summary>
		/// Runs once per T and registers this pool's Shutdown with ObjectPool.ShutdownAll.
		/// </summary>
		static ObjectPool()
		{
			ObjectPool.RegisterShutdown(ObjectPool<TReusable>.Shutdown);
		}

		/// <summary>
		/// The default size is Parallel.ParallelDegree, for example 8 on a four-processor device.
		/// </summary>
		public static void Initialize(Func<TReusable> factory)
		{
			Initialize(factory, Parallel.ParallelDegree);
		}

		public static void Initialize(Func<TReusable> factory, int size)
		{
			lock (_Lock)
			{
				if (_Pool != null)
				{
					throw new InvalidOperationException(typeof(ObjectPool<TReusable>).Name + " has already been initialized.");
				}

				if (factory == null)
				{
					throw new ArgumentNullException("factory");
				}

				if (size <= 0)
				{
					throw new ArgumentOutOfRangeException("size");
				}

				_Factory = factory;
				_Pool = new ObjectHandle[size];
			}
		}

		/// <summary>
		/// When no slot holds an instance, the factory creates one, so an initialized pool never
		/// runs dry.
		/// </summary>
		public static TReusable Obtain()
		{
			InitializePool();

			if (_Pool == null)
			{
				throw new InvalidOperationException(typeof(ObjectPool<TReusable>).Name + " has not been initialized. Try call ObjectPool<T>.Initialize or add a initialize method with PoolInitialize attribute");
			}

			ObjectHandle[] pool = _Pool;
			object value = null;
			for (int i = 0; i < pool.Length; ++i)
			{
				value = pool[i].Value;
				if (value != null)
				{
					// make a sure we hold this value from other threads
					if (value != System.Threading.Interlocked.CompareExchange(ref pool[i].Value, null, value))
						value = null;
					else
						break;
				}
			}
			
			if (value == null)
			{
				value = CreateInstance();
			}

			var reusable = (TReusable)value;
			reusable.Reset();
			return reusable;
		}

		/// <summary>
		/// Stores the object in the first empty slot; if every slot is full, the pool does not keep
		/// it.
		/// </summary>
		public static void Return(TReusable obj)
		{
			InitializePool();

			if (_Pool == null)
			{
				throw new InvalidOperationException(typeof(ObjectPool<TReusable>).Name + " has not been initialized. Try call ObjectPool<T>.Initialize or add a initialize method with PoolInitialize attribute");
			}

			CheckReturn(obj);
			obj.Cleanup();
			
			ObjectHandle[] pool = _Pool;
			for (int i = 0; i < pool.Length; ++i)
			{
				if (pool[i].Value == null)
				{
					pool[i].Value = obj;
					break;
				}
			}
		}

		/// <summary>
		/// Empties every slot under the lock but leaves the pool initialized.
		/// </summary>
		public static void Drain()
		{
			if (_Pool == null)
			{
				return;
			}
			
			lock (_Lock)
			{
				ObjectHandle[] pool = _Pool;
				for (int i = 0; i < pool.Length; ++i)
				{
					pool[i].Value = null;
				}
			}
		}

		/// <summary>
		/// After this the pool can be initialized again, either by Initialize or lazily through its
		/// activator.
		/// </summary>
		public static void Shutdown()
		{
			lock (_Lock)
			{
				_Pool = null;
				_Factory = null;
			}
		}

		private static TReusable CreateInstance()
		{
			return _Factory();
		}

		/// <summary>
		/// Asks the non-generic registry to run T's activator. If none is registered, _Pool stays
		/// null and the caller throws.
		/// </summary>
		private static void InitializePool()
		{
			if (_Pool != null)
				return;
			
			ObjectPool.InitializePool<TReusable>();
		}

		/// <summary>
		/// Compiled in only with IS_DEBUG or UNITY_EDITOR. It scans the occupied slots up to the
		/// first empty one and asserts that obj is not already there.
		/// </summary>
		[Conditional("IS_DEBUG"), Conditional("UNITY_EDITOR")]
		private static void CheckReturn(object obj)
		{
			Dbg.Assert(obj != null, typeof(ObjectPool<TReusable>).Name + ".Return: return object should not be null.");
			
			ObjectHandle[] pool = _Pool;
			for (int i = 0; i < pool.Length; ++i)
			{
				var exist_obj = pool[i].Value;
				if (exist_obj == null)
				{
					break;
				}

				Dbg.Assert(exist_obj != obj, typeof(ObjectPool<TReusable>).Name + ".Return: same object should not be returned twice.");
			}
		}

		private struct ObjectHandle
		{
			public object Value;
		}
	}

	public static class ObjectPool
	{
		private static List<Action> _ShutdownList = null;
		private static Dictionary<Type, Type> _Activators = null;

		/// <summary>
		/// Scans every loaded assembly for PoolActivatorAttribute and maps each target type that
		/// implements IReusable to its activator type; a later entry for the same target replaces
		/// an earlier one.
		/// </summary>
		static ObjectPool()
		{
			var assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (var assembly in assemblies)
			{
				var attributes = assembly.GetCustomAttributes(typeof(PoolActivatorAttribute), false);
				foreach (PoolActivatorAttribute attr in attributes)
				{
					if (typeof(IReusable).IsAssignableFrom(attr.Target))
					{
						if (_Activators == null)
							_Activators = new Dictionary<Type, Type>();
						
						_Activators[attr.Target] = attr.Activator;
					}
				}
			}
		}

		internal static void InitializePool<TReusable>()
			where TReusable : IReusable
		{
			Type target = typeof(TReusable);
			if (_Activators != null && _Activators.ContainsKey(target))
			{
				Type activator = _Activators[target];
				Activator.CreateInstance(activator); // activator constructor initializes the pool
			}
		}

		internal static void RegisterShutdown(Action action)
		{
			Dbg.Assert(action != null, "ObjectPool.RegisterShutdown: action should not be null.");

			if (_ShutdownList == null)
				_ShutdownList = new List<Action>();
			
			_ShutdownList.Add(action);
		}

		/// <summary>
		/// Runs each registered shutdown once, then drops the list, so a second call does nothing
		/// until new pools register.
		/// </summary>
		public static void ShutdownAll()
		{
			if (_ShutdownList != null && _ShutdownList.Count > 0)
			{
				int length = _ShutdownList.Count;
				for (int i = 0; i < length; ++i)
				{
					Action action = _ShutdownList[i];
					action();
					_ShutdownList[i] = null; // we clear our allocations for safety
				}

				_ShutdownList = null;
			}
		}
	}
}
