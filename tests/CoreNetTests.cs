/*
 * Exercises the request client, the downloader and the bundle manager against a local CDN server
 * serving a fresh folder. Each test gets a clean folder from CoreFixture.Fresh, starts a CdnServer
 * over its cdn subfolder, and advances the clients by pumping frames through Host.RunUntil,
 * RunFrames or RunSeconds until a callback's result shows up. The default route records every
 * request's path and Range header in the shared requests list, so tests can count how many
 * requests reached the server. Tests that set their own Route replace that logger, so for them the
 * list stays empty. Every client is disposed at the end of its test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using core;
using core.foundation;
using core.net.web;
using core.system.crypto;
using core.system.io;
using Stubs;
using UnityEngine;
using Xunit;

public class CoreNetTests
{
	/// <summary>
	/// Filled from server threads, so writes take a lock on the list itself. Each entry is "path
	/// range", and the range part is empty when no Range header was sent.
	/// </summary>
	readonly List<string> requests = new List<string>();

	/// <summary>A CDN over a fresh folder that logs each request's path and Range header.</summary>
	CdnServer Cdn(string dir)
	{
		Directory.CreateDirectory(dir + "/cdn");
		var cdn = new CdnServer(dir + "/cdn");
		// Returns false so that, after logging, the server still serves the file from the folder.
		// The tests below that read files from the cdn folder depend on this.
		cdn.Route = ctx => { lock (requests) requests.Add(ctx.Request.Url.AbsolutePath + " " + ctx.Request.Headers["Range"]); return false; };
		return cdn;
	}

	static void Respond(HttpListenerContext ctx, string text)
	{
		// Writes the text as UTF-8 straight to the response stream, so a route can call this more
		// than once to send an answer in pieces.
		byte[] body = Encoding.UTF8.GetBytes(text);
		ctx.Response.OutputStream.Write(body, 0, body.Length);
	}

	[Fact]
	public void MgasSendsGetAndJsonPostAndReportsHttpErrors()
	{
		string dir = CoreFixture.Fresh();
		using CdnServer cdn = Cdn(dir);
		// Only /api/ paths are answered, by echoing back method, path, content type and body.
		// Every other path returns false and falls through to the file server, which is how
		// /missing later gets a 404.
		cdn.Route = ctx => {
			if (!ctx.Request.Url.AbsolutePath.StartsWith("/api/")) return false;
			string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
			Respond(ctx, ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " " + ctx.Request.ContentType + " " + body);
			return true;
		};
		MGAS mgas = new MGAS();
		mgas.SetApiURL(cdn.Url + "api/");
		// Setting the same URL a second time reports false.
		Assert.False(mgas.SetApiURL(cdn.Url + "api/"));
		var results = new List<string>();
		// The two pieces "1/" and "/2" are joined with a single slash between them. The GET has no
		// content type and no body, so the echo ends in two spaces.
		mgas.Enq(MGAS.Element.Create().SetController("/user").AddGetParam("1/").AddGetParam("/2").SetCallback((e, t) => results.Add(e + ": " + t)));
		mgas.Enq(MGAS.Element.Create().SetController("/login").AddPostParam("id", "x").SetCallback((e, t) => results.Add(e + ": " + t)));
		Assert.True(Host.RunUntil(() => results.Count == 2, 30));
		// A GET has no content type and no body, so the echo reads "GET /api/user/1/2" followed by
		// two spaces.
		Assert.Contains("SUCCESS: GET /api/user/1/2  ", results);
		Assert.Contains("SUCCESS: POST /api/login application/json {\"id\":\"x\"}", results);

		// Without the api/ prefix the path never matches the route, so the file server answers
		// with its 404.
		mgas.SetApiURL(cdn.Url);
		mgas.Enq(MGAS.Element.Create().SetController("/missing").SetCallback((e, t) => results.Add(e + ": " + t)));
		Assert.True(Host.RunUntil(() => results.Count == 3, 30));
		Assert.StartsWith("GENERAL_FAIL: 404", results[2]);
		mgas.Dispose();
	}

	[Fact]
	public void MgasRetriesATimedOutRequestThenReportsTimeOut()
	{
		string dir = CoreFixture.Fresh();
		using CdnServer cdn = Cdn(dir);
		var release = new ManualResetEventSlim();
		int hits = 0;
		// Every attempt is held for up to 10 s, so the only way it ends is the client's own
		// timeout. hits counts attempts across server threads.
		cdn.Route = ctx => { Interlocked.Increment(ref hits); release.Wait(10000); return true; };
		Core core = CSingleton<Core>.Instance;
		MGAS mgas = new MGAS();
		mgas.SetApiURL(cdn.Url);
		string result = null;
		// A timeout of 5 with one retry makes two attempts in all, one per turn of the loop below.
		// Moving the clock 10 ahead each time runs past the 5.
		mgas.Enq(MGAS.Element.Create().SetController("/slow").SetTimeout(5).SetRetryCount(1).SetCallback((e, t) => result = e + ":" + t));
		for (int i = 1; i <= 2; i++) {
			Assert.True(Host.RunUntil(() => Volatile.Read(ref hits) == i, 60));
			Assert.Null(result);
			// The timeout runs on the server clock, so moving it on times the request out.
			core.SetServerTimeStamp(core.timestamp() + 10);
		}
		// After the second attempt times out, no retry is left, so the callback fires with
		// TIME_OUT.
		Assert.True(Host.RunUntil(() => result != null, 1));
		Assert.Equal("TIME_OUT: |time out| /slow", result);
		// Frees the server threads that are still waiting on the event.
		release.Set();
		mgas.Dispose();
	}

	[Fact]
	public void MgasRunnersOutliveThrowingCallbacksAndAnotherClientsDispose()
	{
		string dir = CoreFixture.Fresh();
		using CdnServer cdn = Cdn(dir);
		cdn.Route = ctx => { Respond(ctx, "ok"); return true; };
		MGAS mgas = new MGAS();
		mgas.SetApiURL(cdn.Url);
		string result = null;
		// Each of these four callbacks throws. The fifth request still has to reach its own
		// callback.
		for (int i = 0; i < 4; i++)
			mgas.Enq(MGAS.Element.Create().SetController("/a").SetCallback((e, t) => throw new InvalidOperationException(t)));
		mgas.Enq(MGAS.Element.Create().SetController("/b").SetCallback((e, t) => result = e + ": " + t));
		// Disposing another client clears the element pool the four running requests return to.
		new MGAS().Dispose();
		Assert.True(Host.RunUntil(() => result != null, 30));
		Assert.Equal("SUCCESS: ok", result);
		mgas.Dispose();
	}

	static byte[] Png(int width, int height)
	{
		Texture2D tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
		for (int y = 0; y < height; y++)
			for (int x = 0; x < width; x++) tex.SetPixel(x, y, Color.white);
		return tex.EncodeToPNG();
	}

	[Fact]
	public void DownloaderFetchesEachTypeCachesAndSharesOneDownload()
	{
		string dir = CoreFixture.Fresh();
		using CdnServer cdn = Cdn(dir);
		// Four files, one for each kind of result. The .unity3d file is a stub bundle listing the
		// asset Hero, which is backed by the prefab registered next.
		File.WriteAllText(dir + "/cdn/a.txt", "hello");
		File.WriteAllBytes(dir + "/cdn/b.bin", new byte[] { 1, 2, 3 });
		File.WriteAllBytes(dir + "/cdn/img.png", Png(20, 10));
		File.WriteAllText(dir + "/cdn/hero.unity3d", "STUB-ASSETBUNDLE\nHero\n");
		Host.RegisterPrefab("Hero", Host.Prefab("Hero"));
		Downloader dl = new Downloader();
		var got = new Dictionary<string, Downloader.Response>();
		// Stores each result under its key, or under key plus an apostrophe when the key already
		// has a result, so the second callback for a key shows up separately. A failed download
		// stores null.
		void enq(string file, Downloader.TYPE type, string key)
		{
			dl.Enq(Downloader.Element.Create().SetURL(cdn.Url.TrimEnd('/')).AddURiParam(file).SetType(type).CachingKey(key).SetVersion(1)
				.SetCallback((r, res) => got[key + (got.ContainsKey(key) ? "'" : "")] = r == Core.ERROR.SUCCESS ? Copy(res) : null));
		}
		enq("a.txt", Downloader.TYPE.STRING, "s");
		// Queued twice with the same key, so the two requests share one download: below, both get
		// "hello" and only one /a.txt request is logged.
		enq("a.txt", Downloader.TYPE.STRING, "s");
		enq("b.bin", Downloader.TYPE.BINARY, "b");
		enq("img.png", Downloader.TYPE.TEXTURE, "t");
		enq("img.png", Downloader.TYPE.TEXTURE_CIRCLE_CROPPED, "c");
		enq("img.png", Downloader.TYPE.TEXTURE_CACHE, "tc");
		enq("hero.unity3d", Downloader.TYPE.ASSET_BUNDLE, "ab");
		// Seven results for seven Enq calls, with s and s' counted separately.
		Assert.True(Host.RunUntil(() => got.Count == 7, 30));
		Assert.Equal("hello", got["s"].m_resString);
		Assert.Equal("hello", got["s'"].m_resString);
		Assert.Equal(1, requests.Count(r => r.StartsWith("/a.txt")));
		Assert.Equal(new byte[] { 1, 2, 3 }, got["b"].m_resBytes);
		Assert.Equal(20, got["t"].m_resTexture.width);
		Texture2D circle = got["c"].m_resTexture;
		// A 20 by 10 image: the centre pixel (10, 5) keeps its white, while (0, 5) on the left
		// edge lies outside the crop and is clear.
		Assert.Equal((20, 10), (circle.width, circle.height));
		Assert.True(circle.GetPixel(10, 5) == Color.white);
		Assert.True(circle.GetPixel(0, 5) == Color.clear);
		Assert.NotNull(got["ab"].m_resBundle.LoadAsset<GameObject>("Hero"));
		Assert.True(dl.IsCachedTexture("t"));

		// Lets the finished elements settle before the cached requests below.
		Host.RunFrames(2);
		int before = requests.Count;
		// Both answers come from the caches during Enq itself: the asserts run with no frames in
		// between, and the request count does not change.
		enq("img.png", Downloader.TYPE.TEXTURE_CACHE, "tc");
		enq("a.txt", Downloader.TYPE.STRING, "s");
		Assert.NotNull(got["tc'"]);
		Assert.Equal("hello", got["s'"].m_resString);
		Assert.Equal(before, requests.Count);
		dl.Dispose();
	}

	/// <summary>Responses go back to the pool after the callback, so the test keeps a copy.</summary>
	static Downloader.Response Copy(Downloader.Response res)
	{
		return new Downloader.Response { m_resString = res.m_resString, m_resBytes = res.m_resBytes, m_resTexture = res.m_resTexture, m_resBundle = res.m_resBundle };
	}

	[Fact]
	public void DownloaderGivesAPooledElementAFreshResponse()
	{
		string dir = CoreFixture.Fresh();
		using CdnServer cdn = Cdn(dir);
		File.WriteAllBytes(dir + "/cdn/img.png", Png(4, 4));
		Downloader dl = new Downloader();
		// Empties the element pool before the three downloads, which are run one after another.
		Downloader.Element.Clear();
		Texture2D last = null;
		int done = 0;
		foreach (var (type, key) in new[] { (Downloader.TYPE.TEXTURE, "x1"), (Downloader.TYPE.TEXTURE, "x2"), (Downloader.TYPE.TEXTURE_CACHE, "x3") }) {
			dl.Enq(Downloader.Element.Create().SetURL(cdn.Url + "img.png").SetType(type).CachingKey(key)
				.SetCallback((r, res) => { last = res.m_resTexture; done++; }));
			// The target is taken before waiting, because the callback changes done.
			int want = done + 1;
			Assert.True(Host.RunUntil(() => done == want, 30));
			Host.RunFrames(2);
		}
		// The third download is a TEXTURE_CACHE one. Its response must not carry the texture left
		// behind by the earlier TEXTURE downloads.
		Assert.Null(last);
		dl.Dispose();
	}

	[Fact]
	public void DownloaderKeepsWorkingAfterAnotherDownloaderIsDisposed()
	{
		string dir = CoreFixture.Fresh();
		using CdnServer cdn = Cdn(dir);
		File.WriteAllText(dir + "/cdn/a.txt", "hello");
		Downloader dl = new Downloader();
		int done = 0;
		// Every callback only counts, and every download fetches the same small file.
		void enq() { dl.Enq(Downloader.Element.Create().SetURL(cdn.Url + "a.txt").SetCallback((r, res) => done++)); }
		for (int i = 0; i < 4; i++) enq();
		// Another Downloader goes away while these four downloads run.
		new Downloader().Dispose();
		Assert.True(Host.RunUntil(() => done == 4, 30));
		// A fifth download queued after the other Downloader's Dispose must still finish.
		enq();
		Assert.True(Host.RunUntil(() => done == 5, 30));
		dl.Dispose();
	}

	static string BundlePath(string key)
	{
		// Cached bundles live under the library folder in b, named by the hash of their key. The
		// tests use this path to plant files or check for them.
		return FileKit.libraryPath + "/b/" + Crypto.GetHashKeyByUniqueValue(key);
	}

	[Fact]
	public void BundleManagerDownloadsABatchResumesAndLoadsAnAsset()
	{
		string dir = CoreFixture.Fresh();
		using CdnServer cdn = Cdn(dir);
		// More than 5000 bytes, so a resume from byte 100 leaves a large remainder to fetch.
		string content = "STUB-ASSETBUNDLE\nHero\n" + new string('#', 5000) + "\n";
		File.WriteAllText(dir + "/cdn/eng_b1.unity3d", content);
		File.WriteAllText(dir + "/cdn/eng_b2.unity3d", content.Replace("Hero", "Boss"));
		Host.RegisterPrefab("Hero", Host.Prefab("Hero"));
		// Both hashes use seed 7, the same seed given to the BundleManager below, so the expected
		// values match what it computes.
		uint h1 = Crypto.xxxHash(dir + "/cdn/eng_b1.unity3d", -1, 7);
		uint h2 = Crypto.xxxHash(dir + "/cdn/eng_b2.unity3d", -1, 7);
		// b2 was cut off after 100 bytes in an earlier run.
		Directory.CreateDirectory(FileKit.libraryPath + "/b");
		File.WriteAllText(BundlePath("b2"), content.Replace("Hero", "Boss").Substring(0, 100));
		// The ds file records b2 at version 1, while the file on disk holds only the first 100
		// bytes.
		FileKit.save(FileKit.libraryPath + "/b/ds", new Dictionary<string, long> { { "b2", 1 } });

		BundleManager bm = new BundleManager(cdn.Url, "eng_", true, 7);
		// -1 marks b2 as not fully cached, so it has to be fetched again.
		Assert.Equal(-1, bm.bundle_cached_state("b2", 1, h2));
		// b0 is cached already.
		File.WriteAllText(BundlePath("b0"), content);
		// Marks b0 as already downloaded at version 1 with hash h1.
		bm.download_done("b0", 1, h1);
		Assert.True(bm.DownloadEnq(new BundleManager.Element("b0", 1, h1)));
		Assert.True(bm.DownloadEnq(new BundleManager.Element("b1", 1, h1)));
		Assert.True(bm.DownloadEnq(new BundleManager.Element("b2", 1, h2)));
		var progress = new List<float>();
		var sizes = new Dictionary<string, ulong>();
		bool done = false;
		// The failure callback fails the test outright. The last callback records the byte count
		// reported for each key.
		bm.DownloadStart(p => progress.Add(p), () => done = true, f => Assert.Fail("failed " + string.Join(",", f)), (speed, time, size, key) => sizes[key] = size);
		Assert.True(Host.RunUntil(() => done, 30));
		// Progress finishes at 1 and never goes backwards.
		Assert.Equal(1f, progress.Last(), 3);
		Assert.Equal(progress.OrderBy(p => p), progress);
		// The download resumes from byte 100, where the truncated file ends.
		Assert.Contains("/eng_b2.unity3d bytes=100-", requests);
		// Only the remaining bytes are counted: content.Length minus 100.
		Assert.Equal((ulong)(content.Length - 100), sizes["b2"]);
		// After the resumed download, b2 reads as fully cached (state 0).
		Assert.Equal(0, bm.bundle_cached_state("b2", 1, h2));

		// The first element names the bundle and the second the asset. The result is an
		// instantiated clone.
		GameObject hero = bm.Load(new[] { "b1", "Hero" }, 1, h1);
		Assert.Equal("Hero(Clone)", hero.name);
		bool missing = false;
		// A missing asset is reported as null through the callback, with no frames in between.
		bm.LoadAsync("Resources/None", null, (obj, p) => missing = obj == null);
		Assert.True(missing);
		// Queuing a bundle that is already loaded is refused.
		Assert.False(bm.DownloadEnq(new BundleManager.Element("b1", 1, h1)));
		bm.Dispose();
	}

	[Fact]
	public void BundleManagerDropsABundleWhoseHashDoesNotMatch()
	{
		string dir = CoreFixture.Fresh();
		using CdnServer cdn = Cdn(dir);
		// The file's hash cannot match 12345, so the download has to be rejected.
		File.WriteAllText(dir + "/cdn/eng_b3.unity3d", "STUB-ASSETBUNDLE\n");
		BundleManager bm = new BundleManager(cdn.Url, "eng_", true, 7);
		bm.DownloadEnq(new BundleManager.Element("b3", 1, 12345));
		string[] failed = null;
		bm.DownloadStart(p => { }, () => Assert.Fail("done"), f => failed = f);
		Assert.True(Host.RunUntil(() => failed != null, 30));
		Assert.Equal(new[] { "b3" }, failed);
		// Exactly two requests are logged before b3 is reported as failed.
		Assert.Equal(2, requests.Count);
		// The bad download is not kept in the cache.
		Assert.False(File.Exists(BundlePath("b3")));
		bm.Dispose();
	}

	[Fact]
	public void BundleManagerKeepsFramesRunningWhileADownloadReportsNoLength()
	{
		string dir = CoreFixture.Fresh();
		using CdnServer cdn = Cdn(dir);
		var sent = new ManualResetEventSlim();
		var release = new ManualResetEventSlim();
		bool held = false;
		cdn.Route = ctx => {
			// Chunked sending means the response carries no Content-Length. The first part is
			// flushed, and the rest waits on release.
			ctx.Response.SendChunked = true;
			Respond(ctx, "STUB-ASSETBUNDLE\n");
			ctx.Response.OutputStream.Flush();
			sent.Set();
			// held is true only if release came before the 5000 ms wait ran out.
			held = release.Wait(5000);
			Respond(ctx, "Hero\n");
			return true;
		};
		BundleManager bm = new BundleManager(cdn.Url, "eng_", true, 7);
		bm.DownloadEnq(new BundleManager.Element("b4", 1));
		bool done = false;
		bm.DownloadStart(p => { }, () => done = true, f => Assert.Fail("failed"));
		// Frames must go on while the answer is held; the answer is let go a second after it began.
		Assert.True(Host.RunUntil(() => sent.IsSet, 30));
		var clock = System.Diagnostics.Stopwatch.StartNew();
		// Pumps frames for just over a second while the answer is held. Reaching the end proves
		// the main loop is not blocked by the open download.
		Host.RunUntil(() => clock.ElapsedMilliseconds > 1000, 600);
		release.Set();
		Assert.True(Host.RunUntil(() => done, 30));
		Assert.True(held);
		bm.Dispose();
	}

	[Fact]
	public void LoadFromCacheOrDownloadCancelledMidDownloadStopsTheTransfer()
	{
		string dir = CoreFixture.Fresh();
		using CdnServer cdn = Cdn(dir);
		byte[] body = Encoding.UTF8.GetBytes("STUB-ASSETBUNDLE\nHero\n" + new string('#', 5000) + "\n");
		var sent = new ManualResetEventSlim();
		var release = new ManualResetEventSlim();
		cdn.Route = ctx => {
			// The full length is announced but only the first 100 bytes are sent. The rest waits
			// until after the cancel.
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, 100);
			ctx.Response.OutputStream.Flush();
			sent.Set();
			release.Wait(5000);
			ctx.Response.OutputStream.Write(body, 100, body.Length - 100);
			return true;
		};
		BundleManager bm = new BundleManager(cdn.Url, "eng_", true, 7);
		// A hash of 0 is passed for b5. The done and failure callbacks fail the test, because the
		// cancel must keep both from ever firing.
		ulong id = bm.LoadFromCacheOrDownload(new[] { "b5" }, new[] { 1 }, new uint[] { 0 }, p => { }, () => Assert.Fail("done"), f => Assert.Fail("failed"));
		Assert.True(Host.RunUntil(() => sent.IsSet, 30));
		bm.CancelLoadFromCacheOrDownload(id);
		release.Set();
		// The transfer stopped at the cancel, so the cache never comes to hold the whole bundle.
		string path = BundlePath("b5");
		// Pumps frames for the full 30 s. The RunUntil must come back false, because the complete
		// file never appears.
		Assert.False(Host.RunUntil(() => File.Exists(path) && new FileInfo(path).Length == body.Length, 30));
		bm.Dispose();
	}

	[Fact]
	public void BundleManagerStartedWithNothingQueuedReportsDoneOnce()
	{
		string dir = CoreFixture.Fresh();
		using CdnServer cdn = Cdn(dir);
		BundleManager bm = new BundleManager(cdn.Url, "eng_", true, 7);
		var progress = new List<float>();
		int done = 0;
		// With nothing queued, progress is reported as exactly 1, done fires once, and no request
		// is made.
		bm.DownloadStart(p => progress.Add(p), () => done++, f => Assert.Fail("failed"));
		Host.RunSeconds(1);
		Assert.Equal(new[] { 1f }, progress);
		Assert.Equal(1, done);
		Assert.Empty(requests);
		bm.Dispose();
	}

	[Fact]
	public void LoadFromCacheOrDownloadGivesEachKeyItsOwnTriesReplacesABrokenCacheAndCompletesEmptyLists()
	{
		string dir = CoreFixture.Fresh();
		using CdnServer cdn = Cdn(dir);
		File.WriteAllText(dir + "/cdn/eng_b1.unity3d", "STUB-ASSETBUNDLE\nHero\n");
		File.WriteAllText(dir + "/cdn/eng_b6.unity3d", "STUB-ASSETBUNDLE\nHero\n");
		BundleManager bm = new BundleManager(cdn.Url, "eng_", true, 7);
		// b6 is cached at its version, but its file is not a bundle.
		File.WriteAllText(BundlePath("b6"), "broken");
		// b6 is marked done at version 1 with hash 0, even though its file holds no bundle.
		bm.download_done("b6", 1, 0);
		string[] failed = null;
		bool done = false;
		// Three outcomes in one call: gone is not on the CDN and fails, b1 is downloaded, and b6
		// replaces its broken cache with a fresh download. One key failing does not stop the
		// others.
		bm.LoadFromCacheOrDownload(new[] { "gone", "b1", "b6" }, new[] { 1, 1, 1 }, new uint[] { 0, 0, 0 }, p => { }, () => done = true, f => failed = f);
		Assert.True(Host.RunUntil(() => failed != null || done, 30));
		Assert.Equal(new[] { "gone" }, failed);
		Assert.True(bm.isBundleLoaded("b1"));
		Assert.True(bm.isBundleLoaded("b6"));

		// Empty arrays finish through the done callback within a second.
		bm.LoadFromCacheOrDownload(new string[0], new int[0], new uint[0], p => { }, () => done = true, f => { });
		Assert.True(Host.RunUntil(() => done, 1));
		bm.Dispose();
	}
}
