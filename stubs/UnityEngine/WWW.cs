// Stand-in for the Unity engine: WWW. Fetches for real: file:// from disk, http(s):// over HTTP on a background task. The setting UNITY_WWW_ORIGIN (default http://127.0.0.1:8123) replaces scheme, host and port of every http(s) URL.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };

		readonly Task task;
		byte[] m_bytes;
		string m_error;

		public WWW(string url)
		{
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) {
				m_error = "Malformed URL";
				task = Task.CompletedTask;
			}
			else if (uri.IsFile) {
				try { m_bytes = File.ReadAllBytes(uri.LocalPath); }
				catch (Exception e) { m_error = "Couldn't open file " + uri.LocalPath + ": " + e.Message; }
				task = Task.CompletedTask;
			}
			else {
				string origin = EngineLoop.Setting("UNITY_WWW_ORIGIN", "http://127.0.0.1:8123");
				task = Fetch(origin.TrimEnd('/') + uri.PathAndQuery);
			}
		}

		async Task Fetch(string address)
		{
			try {
				using (HttpResponseMessage r = await http.GetAsync(address).ConfigureAwait(false)) {
					if (r.IsSuccessStatusCode) m_bytes = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					else m_error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception e) { m_error = e.Message; }
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public string error { get { WaitDone(); return m_error; } }
		public byte[] bytes { get { WaitDone(); return m_bytes ?? new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		// A coroutine waiting on this resumes the next frame; that frame waits for the fetch.
		internal void WaitDone() { task.Wait(); }
	}
}
