// Stands in for the Unity engine's Application, PlayerPrefs, Time, Screen, Resources and AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Application
	{
		static string DataRoot
		{
			get
			{
				string root = Environment.GetEnvironmentVariable("UNITY_STUB_DATA");
				return string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "unity-stub-data") : root;
			}
		}
		static string Folder(string name) { string p = Path.Combine(DataRoot, name); Directory.CreateDirectory(p); return p; }
		internal static string PrefsFile { get { Directory.CreateDirectory(DataRoot); return Path.Combine(DataRoot, "playerprefs.json"); } }

		public static string persistentDataPath { get { return Folder("persistent"); } }
		public static string temporaryCachePath { get { return Folder("cache"); } }
		/// <summary>
		/// Nothing is opened here: the URL is only appended to Host.openedUrls, while Unity hands
		/// it to the platform to open.
		/// </summary>
		public static void OpenURL(string url) { Host.openedUrls.Add(url); }
		public static bool CanStreamedLevelBeLoaded(string levelName) { return Host.HasScene(levelName); }
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, JsonElement> s_values;
		static string s_file;

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				string file = Application.PrefsFile;
				if (s_values == null || s_file != file)
				{
					s_file = file;
					s_values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) : new Dictionary<string, JsonElement>();
				}
				return s_values;
			}
		}
		/// <summary>
		/// Every set writes the whole file at once, whereas Unity keeps changes in memory until
		/// Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); Save(); }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void Save() { File.WriteAllText(Application.PrefsFile, JsonSerializer.Serialize(Values)); }

		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static string GetString(string key, string defaultValue)
		{
			return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		}
		public static int GetInt(string key, int defaultValue)
		{
			return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;
		}
	}

	public static class Time
	{
		public static float deltaTime { get { return Host.s_deltaTime; } }
		public static float time { get { return (float)Host.s_time; } }
	}

	public static class Screen
	{
		public static int width { get { return Host.s_screenWidth; } }
		public static int height { get { return Host.s_screenHeight; } }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			return Host.s_prefabs.TryGetValue(path, out GameObject prefab) ? AssetBundle.AsType(prefab, systemTypeInstance) : null;
		}
	}

	public sealed class AssetBundle : Object
	{
		internal const string Marker = "STUB-ASSETBUNDLE";
		internal static readonly Dictionary<string, AssetBundle> s_loaded = new Dictionary<string, AssetBundle>();
		internal string m_path;
		string[] m_assets;

		AssetBundle() { }

		internal static Object AsType(GameObject prefab, Type type)
		{
			if (type.IsInstanceOfType(prefab)) return prefab;
			return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : null;
		}

		public static AssetBundle LoadFromFile(string path)
		{
			string full = Path.GetFullPath(path);
			if (s_loaded.ContainsKey(full))
			{
				Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
				return null;
			}
			string[] lines = File.Exists(full) ? File.ReadAllLines(full) : new string[0];
			if (lines.Length == 0 || lines[0].Trim() != Marker)
			{
				Debug.LogError("Unable to read header from archive file: " + path);
				return null;
			}
			var names = new List<string>();
			for (int i = 1; i < lines.Length; i++) if (lines[i].Trim().Length > 0) names.Add(lines[i].Trim());
			var b = new AssetBundle { m_path = full, m_assets = names.ToArray() };
			b.name = Path.GetFileName(path);
			s_loaded[full] = b;
			return b;
		}
		/// <summary>
		/// The bundle is read, and any error logged, during this call, and the request only reports
		/// done from the next frame, whereas Unity loads in the background.
		/// </summary>
		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			return new AssetBundleCreateRequest(LoadFromFile(path), Host.s_frame + 1);
		}

		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
		public Object LoadAsset(string name, Type type)
		{
			foreach (string a in m_assets)
			{
				if (!string.Equals(a, name, StringComparison.OrdinalIgnoreCase) && !string.Equals(Path.GetFileNameWithoutExtension(a), name, StringComparison.OrdinalIgnoreCase)) continue;
				if (Host.s_prefabs.TryGetValue(a, out GameObject p) || Host.s_prefabs.TryGetValue(name, out p)) return AsType(p, type);
			}
			return null;
		}
		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return new AssetBundleRequest(LoadAsset<T>(name), Host.s_frame + 1); }

		/// <summary>
		/// The argument is ignored: the bundle is only marked destroyed and freed for loading
		/// again, while Unity, given true, also destroys the objects loaded from it.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { Host.DestroyNow(this); }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		readonly AssetBundle m_bundle;
		internal AssetBundleCreateRequest(AssetBundle bundle, int doneFrame) : base(doneFrame) { m_bundle = bundle; }
		public AssetBundle assetBundle { get { return m_bundle; } }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		readonly Object m_asset;
		internal AssetBundleRequest(Object asset, int doneFrame) : base(doneFrame) { m_asset = asset; }
		public Object asset { get { return m_asset; } }
	}
}
