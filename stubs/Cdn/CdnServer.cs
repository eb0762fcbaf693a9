// Stand-in for the game's CDN: a loopback HTTP server (127.0.0.1, free port) serving a folder, with Range support.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Stubs
{
	public class CdnServer : IDisposable
	{
		readonly string root;
		readonly HttpListener listener = new HttpListener();

		/// <summary>Base URL, ending with '/'.</summary>
		public string Url { get; private set; }

		/// <summary>
		/// Asked first for every request; returns true when it has answered it (the server then
		/// closes the response), false to serve the folder.
		/// </summary>
		public Func<HttpListenerContext, bool> Route;

		public CdnServer(string root)
		{
			this.root = root;
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			new Thread(accept_loop) { IsBackground = true }.Start();
		}

		void accept_loop()
		{
			while (true) {
				HttpListenerContext ctx;
				try {
					ctx = listener.GetContext();
				} catch (Exception) {
					return; // closed
				}
				ThreadPool.QueueUserWorkItem(_ => serve(ctx));
			}
		}

		void serve(HttpListenerContext ctx)
		{
			var res = ctx.Response;
			try {
				if (Route == null || !Route(ctx)) serve_file(ctx.Request, res);
				res.Close();
			} catch (Exception) {
				res.Abort(); // the client went away
			}
		}

		void serve_file(HttpListenerRequest req, HttpListenerResponse res)
		{
			string path = Path.Combine(root, Uri.UnescapeDataString(req.Url.AbsolutePath).TrimStart('/'));
			if (!File.Exists(path)) {
				res.StatusCode = 404;
				return;
			}
			byte[] data = File.ReadAllBytes(path);
			long from = 0;
			string range = req.Headers["Range"];
			if (range != null && range.StartsWith("bytes=") && range.EndsWith("-")) {
				from = long.Parse(range.Substring(6, range.Length - 7));
				if (from >= data.Length) {
					res.StatusCode = 416;
					res.Headers["Content-Range"] = "bytes */" + data.Length;
					return;
				}
				res.StatusCode = 206;
				res.Headers["Content-Range"] = "bytes " + from + "-" + (data.Length - 1) + "/" + data.Length;
			}
			res.ContentLength64 = data.Length - from;
			if (req.HttpMethod != "HEAD") res.OutputStream.Write(data, (int)from, (int)(data.Length - from));
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
