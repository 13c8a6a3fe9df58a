/*
 * Combines element hash codes in order; null gives 0 and an empty collection 17.
 */
using System.Collections.Generic;


namespace Beltelio.Net.Http.Internal
{
	static class HashCodeCalculator
	{
		public static int Calculate<T>(ICollection<T> list)
		{
			if (list == null) return 0;
			
			int hashCode = 17;
			
			foreach (var item in list) {
				// E.g. hashes 1 then 2 give (17*29+1)*29+2 = 14328.
				hashCode = hashCode * 29 + item.GetHashCode();
			}
			
			return hashCode;
		}
	}
}
