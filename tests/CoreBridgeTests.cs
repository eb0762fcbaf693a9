/*
 * Checks the Core bridge against a recorded Android device: the native calls it makes, the ids it
 * caches and its local notifications. It also covers the payment and rewarded-video callbacks, the
 * disposal of added managers, the Debug levels and the Cache types. The test class is itself the
 * payment and advertisement handler, so each callback appends a tagged line to events, and a test
 * compares the whole list in order. Every test starts from CoreFixture.Fresh and reaches Core
 * through CSingleton.
 */
#define USE_LOG // as the game compiles; without it the calls to the Conditional Debug methods vanish
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using core;
using core.foundation;
using core.system;
using core.system.crypto;
using core.system.io;
using UnityEngine;
using Xunit;

public class CoreBridgeTests : Core.IPaymentHandler, Core.IAdvertisementHandler
{
	readonly List<string> events = new List<string>();

	public void OnPaymentQueued(string result) { events.Add("queued " + result); }
	public void OnPaymentQueued(int count) { events.Add("queued#" + count); }
	public void OnPaymentFailed(string result) { events.Add("failed " + result); }
	public void OnPaymentFailed(int code) { events.Add("failed#" + code); }
	public void OnPaymentFailed(int code, string error_string) { events.Add("failed#" + code + error_string); }
	public void rewarded_video_on_rewarded(string reward) { events.Add("rewarded"); }
	public void rewarded_video_on_closed() { events.Add("closed"); }
	public void rewarded_video_on_loaded() { events.Add("loaded"); }
	public void rewarded_video_failed_to_load(int error) { events.Add("no ad " + error); }
	public void rewarded_video_on_completed() { events.Add("completed"); }

	/// <summary>
	/// Counts recorded native calls by method name, taken from the first element of each recorded
	/// call.
	/// </summary>
	static int CallCount(string method) { return AndroidDevice.Calls.Count(c => (string)c[0] == method); }

	[Fact]
	public void BridgeCachesIdsAndSchedulesNotifications()
	{
		CoreFixture.Fresh();
		Core core = CSingleton<Core>.Instance;
		Assert.Equal(new object[] { "_Android_Init", false }, AndroidDevice.Calls[0]);
		string id = core.DeviceID();
		Assert.Equal(16, id.Length);
		// A second DeviceID comes from the cache, leaving one _DeviceID call, whereas each ADID
		// call reaches the device.
		Assert.Equal(id, core.DeviceID());
		Assert.Equal(1, CallCount("_DeviceID"));
		core.ADID();
		core.ADID();
		Assert.Equal(2, CallCount("_ADID"));
		Assert.True(core.DeviceTotalMemory() > 0);
		Assert.Equal("US", core.GetDeviceCountryCode());

		// The six-argument form records five values. Scheduling id 7 again with 3600L replaces the
		// entry instead of adding one, and stores the extra value at index 5.
		core.SetLocalNotification(7, "title", "msg", 60, "open", 3);
		Assert.Equal(new object[] { 7, "title", "msg", 60, "open" }, AndroidDevice.Notifications.Single());
		core.SetLocalNotification(7, "title", "msg", 60, "open", 3, 3600L);
		Assert.Equal(3600L, AndroidDevice.Notifications.Single()[5]);
		core.CancelNotification(7);
		Assert.Empty(AndroidDevice.Notifications);
	}

	/// <summary>
	/// Purchase fails on the next frame with the product id and leaves nothing purchased. The
	/// unloaded rewarded video reports error 3 within two frames, then reports closed after 1.1
	/// seconds more.
	/// </summary>
	[Fact]
	public void PaymentAndRewardedVideoReachTheHandlers()
	{
		CoreFixture.Fresh();
		Core core = CSingleton<Core>.Instance;
		core.SetPaymentHandler(this);
		core.SetAdvertisementHandler(this);
		core.Purchase("gems_100");
		Host.RunFrames(1);
		Assert.Equal(new[] { "failed gems_100" }, events);
		Assert.Equal("", core.PeekPurchased());

		events.Clear();
		core.CreateRewardedVideo();
		Assert.False(core.IsLoadedRewardedVideo());
		core.ShowRewardedVideo();
		Host.RunFrames(2);
		Assert.Equal(new[] { "no ad 3" }, events);
		Host.RunSeconds(1.1f);
		Assert.Equal(new[] { "no ad 3", "closed" }, events);
	}

	/// <summary>
	/// Logs its name when Core frees it, so the order of disposal can be read back from log.
	/// </summary>
	class Manager : CDisposable
	{
		readonly List<string> log;
		readonly string name;
		public Manager(List<string> log, string name) { this.log = log; this.name = name; }
		protected override void FreeManagedObjects() { log.Add(name); }
	}

	[Fact]
	public void CoreDisposesManagersInReverseOrderWhenDestroyed()
	{
		CoreFixture.Fresh();
		Core core = CSingleton<Core>.Instance;
		var log = new List<string>();
		Manager a = new Manager(log, "a"), b = new Manager(log, "b"), c = new Manager(log, "c");
		// a is added twice and c removed. The log b, a is the reverse of a, b: the second Add(a)
		// neither duplicated a nor moved it to the end, and the removed c is never freed.
		core.Add(a);
		core.Add(b);
		core.Add(a);
		core.Add(c);
		core.Remove(c);
		UnityEngine.Object.DestroyImmediate(core.gameObject);
		Assert.Equal(new[] { "b", "a" }, log);
		// Destroying Core's object clears the singleton, and Fresh creates a new one.
		Assert.Null(CSingleton<Core>.Instance);
		CoreFixture.Fresh();
		Assert.NotNull(CSingleton<Core>.Instance);
	}

	[Fact]
	public void DebugPrintsAtOnWritesTheFileAtFileAndMailsIt()
	{
		CoreFixture.Fresh();
		TextWriter console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try {
			// At the starting level Log prints nothing; at ON it prints with the caller as
			// Class::Method -> message.
			Debug.Log("hidden");
			Debug.m_DebugLevel = Debug.DEBUGGER.ON;
			Debug.Log("shown");
		} finally {
			Console.SetOut(console);
		}
		Assert.Contains("CoreBridgeTests::DebugPrintsAtOnWritesTheFileAtFileAndMailsIt -> shown", output.ToString());
		Assert.DoesNotContain("hidden", output.ToString());

		// At FILE, LogError goes to the log file, and SendLog opens a mailto URL carrying the
		// file's text percent-encoded, so a space becomes %20.
		Debug.m_DebugLevel = Debug.DEBUGGER.FILE;
		Debug.DeleteLog();
		Debug.LogError("disk full");
		Debug.SendLog("dev@example.com");
		string url = Host.openedUrls.Single();
		Assert.StartsWith("mailto:dev@example.com?subject=debuglog&body=", url);
		Assert.Contains("disk%20full", url);
		// A failing Debug.Assert throws, and SendLog throws FileNotFoundException once the log
		// file is deleted.
		Assert.Throws<Exception>(() => Debug.Assert(false, "never"));
		Debug.DeleteLog();
		Assert.Throws<FileNotFoundException>(() => Debug.SendLog("dev@example.com"));
	}

	[Fact]
	public void CacheKeepsExpiringVersionedPrefsAndTextureEntries()
	{
		CoreFixture.Fresh();
		Core core = CSingleton<Core>.Instance;
		// Server time is 1000 and the expiry is 1010. Caching "a" again before expiry is refused
		// and the first bytes stay. At 1011 the entry is past expiry, so cached_state gives -2 and
		// load gives null.
		core.SetServerTimeStamp(1000);
		Cache exp = new Cache("/e", Cache.CACHE_TYPE.EXPIRABLE);
		Assert.True(exp.cache("a", new byte[] { 1 }, 1010L));
		Assert.False(exp.cache("a", new byte[] { 2 }, 1010L));
		Assert.Equal(new byte[] { 1 }, exp.load("a"));
		core.SetServerTimeStamp(1011);
		Assert.Equal(-2, exp.cached_state("a"));
		Assert.Null(exp.load("a"));
		// A file on disk without an info entry is taken when no version is asked for.
		File.WriteAllBytes(exp.get_path("o"), new byte[] { 5 });
		Assert.Equal(new byte[] { 5 }, exp.load("o"));
		// A name without a leading slash still lands under FileKit.documentPath.
		Assert.True(new Cache("n", Cache.CACHE_TYPE.EXPIRABLE).cache("a", new byte[] { 1 }));
		Assert.True(File.Exists(FileKit.documentPath + "/n"));

		Cache ver = new Cache("/v", Cache.CACHE_TYPE.VERSION_CONTROL);
		// Text cached at version 1 is read by a fresh Cache at version 1 but not at 2.
		// cached_state gives 0 for a matching hash, -2 for a different one and -1 once the file is
		// gone.
		Assert.True(ver.cacheText("t", "one", 1));
		Assert.Equal("one", new Cache("/v", Cache.CACHE_TYPE.VERSION_CONTROL).loadText("t", 1));
		Assert.Null(ver.loadText("t", 2));
		uint hash = Crypto.xxxHash(ver.get_path("t"), -1, 7);
		Assert.Equal(0, ver.cached_state("t", 1, hash, 7));
		Assert.Equal(-2, ver.cached_state("t", 1, hash + 1, 7));
		File.Delete(ver.get_path("t"));
		Assert.Equal(-1, ver.cached_state("t", 1));

		Cache prefs = new Cache(null, Cache.CACHE_TYPE.PLAYER_PREFS);
		// The PLAYER_PREFS cache keeps text across instances but refuses bytes.
		Assert.True(prefs.cacheText("p", "kept"));
		Assert.Equal("kept", new Cache(null, Cache.CACHE_TYPE.PLAYER_PREFS).loadText("p"));
		Assert.False(prefs.cache("p", new byte[] { 1 }));

		// A 3×2 PNG round-trips through the cache with its white pixel at (2, 1). Bytes that are
		// not an image count as no cached texture and load as null.
		Texture2D tex = new Texture2D(3, 2, TextureFormat.ARGB32, false);
		tex.SetPixel(2, 1, Color.white);
		Assert.True(exp.cache("img", tex.EncodeToPNG()));
		Assert.True(exp.is_cached_texture("img"));
		Texture2D back = exp.loadTexture("img");
		Assert.Equal(3, back.width);
		Assert.True(back.GetPixel(2, 1) == Color.white);
		Assert.True(exp.cache("txt", new byte[] { 1, 2, 3, 4 }));
		Assert.False(exp.is_cached_texture("txt"));
		Assert.Null(exp.loadTexture("txt"));
		exp.Dispose();
		exp.remove("txt");
	}
}
