// Stand-in for the game's server: a plain HTTP server on 127.0.0.1 that answers each route with the JSON kept for it.
//
// Route -> file: the request path, whatever the method (GET or POST) and query, with repeated slashes folded, names a
// file under the data folder; ".json" is added unless the path already ends with it:
//   GET or POST /api/app_info                     -> DATA/api/app_info.json
//   GET /api/android/required_version.json        -> DATA/api/android/required_version.json
//   GET /product/Android//api/host_data_1_0_6.json -> DATA/product/Android/api/host_data_1_0_6.json (the CDN's path)
// In the file, "${host}" stands for this server's own address (e.g. http://127.0.0.1:5123), as the host-data
// answer must name it, and "${mln_port}" the port of its realtime (MLN) side (Realtime/). A route with no file is answered as the game's server answers an error: status 200 and the
// JSON {"error_code":404,"error_message":"Not found: PATH"}, which the client hands to its error context.
// A request that posts a value with an answer of its own, DATA/<path>/<value>.json, is answered by that file instead
// (POST /api/mission/start with mission_id=20101 -> DATA/api/mission/start/20101.json, else DATA/api/mission/start.json).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public sealed class Server : IDisposable
	{
		public const int NotFoundErrorCode = 404;

		HttpListener listener;
		Thread thread;
		string dataDir;
		int answering; // answers in flight, which Stop lets finish before it closes the listener

		public Uri Uri { get; private set; }
		public Realtime.RealtimeServer Realtime { get; private set; }

		public void Start(string dataDir)
		{
			if (listener != null) throw new InvalidOperationException("The server is already started.");
			if (!Directory.Exists(dataDir)) throw new DirectoryNotFoundException(dataDir);
			this.dataDir = Path.GetFullPath(dataDir);

			for (int attempt = 0; ; attempt++)
			{
				var port = FreePort();
				var l = new HttpListener();
				l.Prefixes.Add("http://127.0.0.1:" + port + "/");
				try { l.Start(); }
				catch (HttpListenerException) { l.Close(); if (attempt < 10) continue; throw; }
				listener = l;
				Uri = new Uri("http://127.0.0.1:" + port + "/");
				break;
			}

			Realtime = new Realtime.RealtimeServer();
			Realtime.Start(this.dataDir);
			thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
			thread.Start();
		}

		static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		void Serve()
		{
			while (listener != null && listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { break; }
				Interlocked.Increment(ref answering);
				if (listener == null) { Interlocked.Decrement(ref answering); context.Response.Abort(); break; }
				ThreadPool.QueueUserWorkItem(_ => { try { Answer(context); } finally { Interlocked.Decrement(ref answering); } });
			}
		}

		// The file that answers a request path, or null when the path leaves the data folder.
		public string FileFor(string path)
		{
			var parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			var relative = string.Join(Path.DirectorySeparatorChar.ToString(), parts);
			if (!relative.EndsWith(".json", StringComparison.OrdinalIgnoreCase)) relative += ".json";
			var full = Path.GetFullPath(Path.Combine(dataDir, relative));
			return full.StartsWith(dataDir + Path.DirectorySeparatorChar, StringComparison.Ordinal) ? full : null;
		}

		void Answer(HttpListenerContext context)
		{
			try
			{
				var path = context.Request.Url.AbsolutePath;
				string form;
				using (var drain = new StreamReader(context.Request.InputStream)) form = drain.ReadToEnd();

				var file = FileFor(path);
				foreach (var pair in form.Split('&'))
				{
					var own = FileFor(path + "/" + Uri.UnescapeDataString(pair.Substring(pair.IndexOf('=') + 1)));
					if (own != null && File.Exists(own)) { file = own; break; }
				}
				string json;
				if (file != null && File.Exists(file))
				{
					json = File.ReadAllText(file).Replace("${host}", Uri.GetLeftPart(UriPartial.Authority)).Replace("${mln_port}", Realtime.Port.ToString());
				}
				else
				{
					json = "{\"error_code\":" + NotFoundErrorCode + ",\"error_message\":\"Not found: " + path.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}";
				}

				var bytes = new UTF8Encoding(false).GetBytes(json);
				context.Response.StatusCode = 200;
				context.Response.ContentType = "application/json; charset=utf-8";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.OutputStream.Close();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("[GameServer] " + e.Message);
				try { context.Response.Abort(); } catch (Exception) { }
			}
		}

		public void Stop()
		{
			var l = listener;
			listener = null;
			SpinWait.SpinUntil(() => Volatile.Read(ref answering) == 0, 2000);
			if (l != null) { try { l.Stop(); } catch (ObjectDisposedException) { } l.Close(); }
			if (thread != null) { thread.Join(2000); thread = null; }
			if (Realtime != null) { Realtime.Stop(); Realtime = null; }
		}

		public void Dispose()
		{
			Stop();
		}
	}
}
