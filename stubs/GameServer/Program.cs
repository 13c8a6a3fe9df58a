// Stand-in for the game server, as a program: serves the data folder (--data DIR, by default the data/ shipped
// beside it) on 127.0.0.1 on a free port, prints its address, and runs until it is stopped (Ctrl+C or a signal).
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string dataDir = Path.Combine(AppContext.BaseDirectory, "data");
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--data" && i + 1 < args.Length) dataDir = args[++i];
				else { Console.Error.WriteLine("usage: GameServer [--data DIR]"); return 2; }
			}

			using (var server = new Server())
			{
				server.Start(dataDir);
				Console.WriteLine(server.Uri);
				Console.Out.Flush();
				var stop = new ManualResetEventSlim();
				Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
				AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
				stop.Wait();
			}
			return 0;
		}
	}
}
