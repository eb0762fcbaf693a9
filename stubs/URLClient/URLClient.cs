// Stand-in for the URLClient library (resumable file download), the subset BundleManager calls; real HTTP via HttpClient.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace URLClient
{
	public enum CachePolicy
	{
		ReloadIgnoringLocalAndRemoteCacheData = 4,
		ReloadRevalidatingCacheData = 5,
	}

	public class HTTPRequest
	{
		public string url { get; private set; }

		/// <summary>A URL that is not http or https leaves url null.</summary>
		public HTTPRequest SetURL(string url)
		{
			Uri uri;
			this.url = Uri.TryCreate(url, UriKind.Absolute, out uri)
				&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps) ? url : null;
			return this;
		}

		/// <summary>
		/// Get only returns the request and sets no method; run always sends GET, whereas
		/// URLClient's Get itself selects the GET method.
		/// </summary>
		public HTTPRequest Get()
		{
			return this;
		}
	}

	public class HTTPResponseHandler
	{
		public CachePolicy cachePolicy;
	}

	public class HTTPResponseDownloadHandler : HTTPResponseHandler
	{
		public string DestinationPath { get; set; }
		public bool AllowResume { get; set; }

		public HTTPResponseDownloadHandler(string destinationPath, bool allowResume)
		{
			DestinationPath = destinationPath;
			AllowResume = allowResume;
		}
	}

	public interface IHTTPResponse
	{
		bool IsProgressAvailable { get; }
		float Progress { get; }
		ulong ReceivedContentLength { get; }
	}

	public class HTTPError
	{
		internal const long UnacceptableStatusCode = 6, InvalidResumeOffset = 7, CannotConnectToHost = 12, Timeout = 15;

		public long Code { get; private set; }

		internal HTTPError(long code)
		{
			Code = code;
		}
	}

	public class HTTPClient : IDisposable
	{
		class DownloadResponse : IHTTPResponse
		{
			internal long resumed, expected, received;
			internal volatile bool complete;

			public bool IsProgressAvailable { get { return expected >= 0; } }
			public ulong ReceivedContentLength { get { return (ulong)Interlocked.Read(ref received); } }
			public float Progress {
				get {
					if (complete || expected == 0) return 1.0f;
					if (expected < 0) return -1.0f;
					return (float)(resumed + Interlocked.Read(ref received)) / (resumed + expected);
				}
			}
		}

		static readonly TimeSpan header_timeout = TimeSpan.FromSeconds(60);

		readonly HTTPRequest request;
		readonly HTTPResponseDownloadHandler handler;
		readonly CancellationTokenSource cts = new CancellationTokenSource();
		Task task;
		volatile DownloadResponse response;
		volatile HTTPError error;
		volatile bool done, disposed;

		public HTTPClient(HTTPRequest request, HTTPResponseHandler handler)
		{
			this.request = request;
			this.handler = (HTTPResponseDownloadHandler)handler;
		}

		/// <summary>The first read starts the transfer on a background thread.</summary>
		public bool IsDone {
			get {
				lock (cts) {
					if (task == null && !disposed) {
						Interlocked.Increment(ref UnityEngine.Host.ioPending);
						task = Task.Run(run);
					}
				}
				return done;
			}
		}

		public IHTTPResponse Response { get { return response; } }
		public HTTPError Error { get { return error; } }

		/// <summary>Cancels the transfer and waits for it to stop; what was written so far stays in the file.</summary>
		public void Dispose()
		{
			lock (cts) {
				disposed = true;
				if (task == null) done = true;
			}
			cts.Cancel();
			if (task != null) task.Wait();
		}

		async Task run()
		{
			try {
				if (request.url == null) {
					error = new HTTPError(HTTPError.CannotConnectToHost);
					return;
				}
				string path = handler.DestinationPath;
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
				long offset = handler.AllowResume && File.Exists(path) ? new FileInfo(path).Length : 0;

				var msg = new HttpRequestMessage(HttpMethod.Get, request.url);
				if (offset > 0) msg.Headers.Range = new RangeHeaderValue(offset, null);
				msg.Headers.CacheControl = handler.cachePolicy == CachePolicy.ReloadIgnoringLocalAndRemoteCacheData
					? new CacheControlHeaderValue { NoCache = true, NoStore = true }
					: new CacheControlHeaderValue { MaxAge = TimeSpan.Zero };

				cts.CancelAfter(header_timeout);
				using (var res = await Stubs.Http.client.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead, cts.Token)) {
					cts.CancelAfter(Timeout.InfiniteTimeSpan);
					int status = (int)res.StatusCode;
					if (status == 416 && offset > 0) {
						File.Delete(path);
						error = new HTTPError(HTTPError.InvalidResumeOffset);
						return;
					}
					if (status != 200 && status != 206) {
						error = new HTTPError(HTTPError.UnacceptableStatusCode);
						return;
					}
					bool append = status == 206 && offset > 0;
					var r = new DownloadResponse();
					r.resumed = append ? offset : 0;
					r.expected = res.Content.Headers.ContentLength ?? -1;
					response = r;

					using (var src = await res.Content.ReadAsStreamAsync(cts.Token))
					using (var dst = new FileStream(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write)) {
						var buf = new byte[64 * 1024];
						int n;
						while ((n = await src.ReadAsync(buf, 0, buf.Length, cts.Token)) > 0) {
							dst.Write(buf, 0, n);
							Interlocked.Add(ref r.received, n);
						}
					}
					r.complete = true;
				}
			} catch (OperationCanceledException) {
				if (!disposed) error = new HTTPError(HTTPError.Timeout);
			} catch (Exception) {
				if (!disposed) error = new HTTPError(HTTPError.CannotConnectToHost);
			} finally {
				done = true;
				Interlocked.Decrement(ref UnityEngine.Host.ioPending);
			}
		}
	}
}
