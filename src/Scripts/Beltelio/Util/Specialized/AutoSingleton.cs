/*
 * Lazily creates an instance of T and holds it only through a weak reference, so after garbage
 * collection the next access creates a fresh instance without the old state.
 */
using System;

namespace Beltelio.Util.Specialized
{
	public class AutoSingleton<T> where T : class, new()
	{
		readonly WeakReference _ref = new WeakReference(null);

		public AutoSingleton()
		{
		}

		public T Instance
		{
			get
			{
				T result = _ref.Target as T;

				if (result == null) {
					_ref.Target = result = new T();
				}

				return result;
			}
		}

		public static implicit operator T(AutoSingleton<T> singleton)
		{
			return singleton.Instance;
		}
	}
}
