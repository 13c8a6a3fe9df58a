/*
 * A List<T> that can live in ObjectPool: Cleanup empties it on return, Reset drops its backing
 * array on obtain, and its activator uses the default pool size.
 */
using System.Collections.Generic;

namespace Beltelio.Collections
{
	public class ReusableList<T> : List<T>, IReusable
	{
		public ReusableList()
			: base()
		{

		}

		private static ReusableList<T> Create()
		{
			return new ReusableList<T>();
		}

		public void Cleanup()
		{
			Clear();
		}

		public void Reset()
		{
			Capacity = 0;
		}

		public class PoolActivator
		{
			public PoolActivator()
			{
				ObjectPool<ReusableList<T>>.Initialize(Create);
			}
		}
	}
}
