// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity 2017): GET on a background task; HTTP error statuses leave error null.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] m_data;

		public byte[] data { get { return GetData(); } }
		public string text { get { byte[] d = GetData(); return d == null ? null : Encoding.UTF8.GetString(d); } }

		protected virtual byte[] GetData()
		{
			return m_data;
		}
	}

	/// <summary>As in Unity, the raw bytes of an asset-bundle download cannot be read.</summary>
	public class DownloadHandlerAssetBundle : DownloadHandler
	{
		protected override byte[] GetData()
		{
			throw new NotSupportedException("Raw data access is not supported for asset bundles");
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		readonly UnityWebRequest request;

		internal UnityWebRequestAsyncOperation(UnityWebRequest request)
		{
			this.request = request;
		}

		public override bool isDone { get { return request.done; } }
		/// <summary>
		/// Progress jumps from 0 to 1 on completion here, whereas Unity reports fractional progress
		/// as bytes arrive.
		/// </summary>
		public override float progress { get { return request.done ? 1.0f : 0.0f; } }
	}

	public class UnityWebRequest : IDisposable
	{
		readonly CancellationTokenSource cts = new CancellationTokenSource();
		readonly Dictionary<string, string> request_headers = new Dictionary<string, string>();
		internal volatile bool done;
		volatile string m_error;
		Dictionary<string, string> response_headers;

		public string url { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		/// <summary>Null unless the transfer itself failed; an HTTP 404 or 500 is not an error here.</summary>
		public string error { get { return m_error; } }

		UnityWebRequest(string url, DownloadHandler handler)
		{
			this.url = url;
			downloadHandler = handler;
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, new DownloadHandler());
		}

		public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
		{
			// version and crc are ignored here, so none of Unity's bundle caching or CRC checking
			// happens.
			return new UnityWebRequest(uri, new DownloadHandlerAssetBundle());
		}

		public void SetRequestHeader(string name, string value)
		{
			request_headers[name] = value;
		}

		public AsyncOperation Send()
		{
			var msg = new HttpRequestMessage(HttpMethod.Get, url);
			foreach (var h in request_headers) msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
			Interlocked.Increment(ref Host.ioPending);
			Task.Run(() => run(msg));
			return new UnityWebRequestAsyncOperation(this);
		}

		async Task run(HttpRequestMessage msg)
		{
			try {
				using (var res = await Stubs.Http.client.SendAsync(msg, cts.Token)) {
					var headers = new Dictionary<string, string>();
					foreach (var h in res.Headers) headers[h.Key] = string.Join(", ", h.Value);
					foreach (var h in res.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
					byte[] body = await res.Content.ReadAsByteArrayAsync(cts.Token);
					response_headers = headers;
					if (downloadHandler != null) downloadHandler.m_data = body;
				}
			} catch (Exception e) {
				m_error = e.Message;
			} finally {
				done = true;
				Interlocked.Decrement(ref Host.ioPending);
			}
		}

		/// <summary>Null until a response has arrived.</summary>
		public Dictionary<string, string> GetResponseHeaders()
		{
			return response_headers;
		}

		/// <summary>Aborts a transfer still running.</summary>
		public void Dispose()
		{
			cts.Cancel();
		}
	}
}
