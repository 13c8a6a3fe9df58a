// Stand-in for UnityEngine.WWW (Unity engine): real HTTP through System.Net.Http, completed by the frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		// A frame waits for the requests in flight (each for at most this long in real time, counted from its start), so that a
		// request is done on the frame after it was made and game time stays repeatable; a slower one is done when it ends.
		public static int NetworkWaitMilliseconds = 15000;
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = TimeSpan.FromSeconds(100) };
		static readonly List<WWW> pending = new List<WWW>();

		readonly CancellationTokenSource cts = new CancellationTokenSource();
		readonly Task<Result> task;
		readonly DateTime deadline;
		Result result;
		Texture2D tex;
		AssetBundle bundle;

		sealed class Result { public byte[] bytes = new byte[0]; public string error; public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			deadline = DateTime.UtcNow.AddMilliseconds(NetworkWaitMilliseconds);
			var h = headers == null ? new Dictionary<string, string>() : new Dictionary<string, string>(headers);
			task = Task.Run(() => Send(url, postData, h, cts.Token));
			pending.Add(this);
		}

		public string url { get; private set; }
		public bool isDone { get { return result != null; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return result == null ? null : result.error; } }
		public byte[] bytes { get { return result == null ? new byte[0] : result.bytes; } }
		public string text
		{
			get
			{
				if (result == null) return "";
				var b = result.bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return System.Text.Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		public Dictionary<string, string> responseHeaders { get { return result == null ? new Dictionary<string, string>() : result.headers; } }
		public Texture2D texture { get { return tex ?? (tex = new Texture2D(2, 2)); } }
		public AssetBundle assetBundle { get { return result == null || result.error != null ? null : bundle ?? (bundle = new AssetBundle(result.bytes) { name = BundleName() }); } }
		string BundleName() { var f = Path.GetFileName(new Uri(url).AbsolutePath); return f.Split('.')[0]; }

		public void Dispose()
		{
			if (result == null) { cts.Cancel(); result = new Result { error = "Aborted" }; }
			pending.Remove(this);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }
		public static string EscapeURL(string s) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }

		static async Task<Result> Send(string url, byte[] postData, Dictionary<string, string> headers, CancellationToken ct)
		{
			var r = new Result();
			try
			{
				var uri = new Uri(url);
				if (uri.IsFile) { r.bytes = File.ReadAllBytes(uri.LocalPath); return r; }
				var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					if (!headers.ContainsKey("Content-Type")) headers["Content-Type"] = "application/x-www-form-urlencoded";
				}
				foreach (var kv in headers)
					if (!req.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && req.Content != null)
					{
						req.Content.Headers.Remove(kv.Key);
						req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
					}
				using (var resp = await client.SendAsync(req, ct).ConfigureAwait(false))
				{
					r.bytes = await resp.Content.ReadAsByteArrayAsync(ct).ConfigureAwait(false);
					r.headers["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
					foreach (var h in resp.Headers) r.headers[h.Key] = string.Join(", ", h.Value);
					foreach (var h in resp.Content.Headers) r.headers[h.Key] = string.Join(", ", h.Value);
					if (!resp.IsSuccessStatusCode) r.error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e) { r.error = e is OperationCanceledException ? "Aborted" : "Couldn't connect to server: " + e.Message; }
			return r;
		}

		internal static void Poll()
		{
			if (pending.Count == 0) return;
			var all = pending.ToArray();
			var tasks = new List<Task>();
			var until = DateTime.UtcNow;
			foreach (var w in all) if (w.deadline > until) { tasks.Add(w.task); until = w.deadline; }
			try { if (tasks.Count > 0) Task.WaitAll(tasks.ToArray(), Math.Max(0, (int)(until - DateTime.UtcNow).TotalMilliseconds)); } catch (AggregateException) { }
			foreach (var w in all)
				if (w.task.IsCompleted && w.result == null) { w.result = w.task.Result; pending.Remove(w); }
		}

		internal static void Clear()
		{
			foreach (var w in pending.ToArray()) w.Dispose();
			pending.Clear();
		}
	}
}
