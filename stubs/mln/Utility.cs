// Stand-in for mln.Utility, mln.LibMln and mln.ProcessUnitManager (mln realtime library): trace log, result codes, the invalid PU id.
namespace mln
{
	public static class Utility
	{
		public static void MLN_TRACE_LOG(string message)
		{
			System.Console.WriteLine("[mln] " + message);
		}
	}

	public static class LibMln
	{
		public enum ServiceResult { SUCCESS = 0, ERROR = -1 }
	}

	public static class ProcessUnitManager
	{
		public const ulong INVALID_PUUID = ulong.MaxValue;
	}
}
