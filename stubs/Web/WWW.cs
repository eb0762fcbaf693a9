// Stand-in for UnityEngine.WWW: an HTTP GET or POST run on a background task, yieldable from a coroutine.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly CancellationTokenSource cts = new CancellationTokenSource();
		volatile bool done;
		byte[] m_bytes = new byte[0];
		string m_error;
		Dictionary<string, string> m_headers = new Dictionary<string, string>();

		public WWW(string url) : this(url, null, null)
		{
		}

		/// <summary>A POST of postData; a null postData makes a GET.</summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			var msg = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null) msg.Content = new ByteArrayContent(postData);
			if (headers != null) {
				foreach (var h in headers) {
					// HttpClient writes Content-Length itself.
					if (string.Equals(h.Key, "Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
					// A header that HttpClient rejects on the request goes on the content instead,
					// so on a GET it is dropped; Unity's WWW sends every header it is given.
					if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null) {
						msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
			}
			Interlocked.Increment(ref Host.ioPending);
			Task.Run(() => run(msg));
		}

		async Task run(HttpRequestMessage msg)
		{
			try {
				using (var res = await Stubs.Http.client.SendAsync(msg, cts.Token)) {
					var headers = new Dictionary<string, string>();
					headers["STATUS"] = "HTTP/" + res.Version + " " + (int)res.StatusCode + " " + res.ReasonPhrase;
					foreach (var h in res.Headers) headers[h.Key] = string.Join(", ", h.Value);
					foreach (var h in res.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
					m_bytes = await res.Content.ReadAsByteArrayAsync(cts.Token);
					m_headers = headers;
					if ((int)res.StatusCode >= 400) m_error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			} catch (Exception e) {
				m_error = e.Message;
			} finally {
				done = true;
				Interlocked.Decrement(ref Host.ioPending);
			}
		}

		public bool isDone { get { return done; } }
		public override bool keepWaiting { get { return !done; } }
		public string error { get { return m_error; } }
		public byte[] bytes { get { return m_bytes; } }
		public string text { get { return Encoding.UTF8.GetString(m_bytes); } }
		public Dictionary<string, string> responseHeaders { get { return m_headers; } }

		/// <summary>Aborts a request still running.</summary>
		public void Dispose()
		{
			cts.Cancel();
		}

		/// <summary>Form encoding: UTF-8, a space becomes '+'.</summary>
		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}
}
