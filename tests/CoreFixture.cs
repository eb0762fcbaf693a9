/*
 * Gives each test its own numbered data folder under a per-process temp root, then clears
 * process-wide engine, device, singleton and Debug state; tests call Fresh first, and parallel
 * runs are switched off because this state is shared. The root is deleted at process exit.
 */
using System;
using System.IO;
using System.Reflection;
using core;
using core.foundation;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Fresh engine, device, data folder and singletons for each test.
/// </summary>
static class CoreFixture
{
	/// <summary>
	/// The process id keeps concurrent test runs out of each other's folders.
	/// </summary>
	static readonly string s_root = Path.Combine(Path.GetTempPath(), "core-tests-" + Environment.ProcessId);
	static int s_count;

	static CoreFixture()
	{
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(s_root, true); } catch (IOException) { } };
	}

	public static string Fresh()
	{
		// The pre-increment yields 1, 2, 3…, so every call gets an unused folder.
		string dir = Path.Combine(s_root, (++s_count).ToString());
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("UNITY_STUB_DATA", dir);
		UnityEngine.Host.Reset();
		UnityEngine.AndroidDevice.Reset();
		// Destroying a singleton sets CSingleton's process-wide flag; each test starts with live singletons again.
		foreach (Type t in typeof(Core).Assembly.GetTypes())
			if (!t.IsAbstract && !t.ContainsGenericParameters && t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(CSingleton<>))
				t.BaseType.GetField("_applicationIsQuitting", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		// Debug's private static path is cleared so no earlier test's value carries over.
		typeof(Debug).GetField("path", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Debug.m_DebugLevel = Debug.DEBUGGER.OFF;
		Core.is_playing_rewarded_video = false;
		return dir;
	}
}
