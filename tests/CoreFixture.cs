using System;
using System.IO;
using System.Reflection;
using core;
using core.foundation;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Fresh engine, device, data folder and Core for each core test.
/// </summary>
static class CoreFixture
{
	static readonly string s_root = Path.Combine(Path.GetTempPath(), "core-tests-" + Environment.ProcessId);
	static int s_count;

	static CoreFixture()
	{
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(s_root, true); } catch (IOException) { } };
	}

	public static string Fresh()
	{
		string dir = Path.Combine(s_root, (++s_count).ToString());
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("UNITY_STUB_DATA", dir);
		UnityEngine.Host.Reset();
		UnityEngine.AndroidDevice.Reset();
		// Destroying Core sets CSingleton's process-wide flag; each test starts with a live Core again.
		typeof(CSingleton<Core>).GetField("_applicationIsQuitting", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		typeof(Debug).GetField("path", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Debug.m_DebugLevel = Debug.DEBUGGER.OFF;
		Core.is_playing_rewarded_video = false;
		return dir;
	}
}
