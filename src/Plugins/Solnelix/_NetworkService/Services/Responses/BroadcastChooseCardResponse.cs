/*
 * Event data for a choose-card broadcast that carries a user index, four work integers, a flag and
 * a JSON string.
 */
using System;

using Solnelix.Net.Types;

namespace Solnelix.Net.Services
{
	/// <summary>
	/// Response classes.
	/// </summary>
	sealed class BroadcastChooseCardEventArgs : EventArgs
	{
		/* accessors */
		public int UserIndex { get; private set; }
		/// <summary>
		/// Work1 to Work4 and Flg are stored exactly as the constructor receives them; nothing here
		/// checks or interprets their values.
		/// </summary>
		public int Work1 { get; private set; }
		public int Work2 { get; private set; }
		public int Work3 { get; private set; }
		public int Work4 { get; private set; }
		public int Flg { get; private set; }
		public string Json { get; private set; }

		/* constructor */
		internal BroadcastChooseCardEventArgs(int userIndex, int work1, int work2, int work3, int work4, int flg, string json)
		{
			UserIndex = userIndex;
			Work1 = work1;
			Work2 = work2;
			Work3 = work3;
			Work4 = work4;
			Flg = flg;
			Json = json;
		}
	}
}
