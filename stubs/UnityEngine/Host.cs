// Stands in for the Unity engine's player loop and scene manager; Host is the stand-in's API for the host program.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		[ThreadStatic] internal static GameObject s_attaching;
		internal static readonly List<(MonoBehaviour owner, string method, double at, int frame)> s_invokes = new List<(MonoBehaviour, string, double, int)>();
		static readonly List<(Object obj, double at)> s_destroys = new List<(Object, double)>();
		static readonly ConcurrentQueue<Action> s_posts = new ConcurrentQueue<Action>();
		static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
		static string s_pendingScene;
		static int s_loading;
		internal static bool s_inFrame, s_inEndOfFrame;
		internal static int s_frame;
		internal static double s_time;
		internal static float s_deltaTime;

		/// <summary>Virtual seconds added to the clock per frame.</summary>
		public static float frameTime = 1f / 30f;
		/// <summary>Real I/O in flight (stand-ins count it up and down with Interlocked); RunUntil sleeps ~1 ms a frame while it is above 0.</summary>
		public static int ioPending;
		/// <summary>URLs passed to Application.OpenURL, in order.</summary>
		public static readonly List<string> openedUrls = new List<string>();
		/// <summary>
		/// The screen size is fixed here and never changes, unlike Unity's, which follows the
		/// display.
		/// </summary>
		internal static int s_screenWidth = 720, s_screenHeight = 1280;

		public static void Reset()
		{
			foreach (GameObject go in Roots()) DestroyNow(go);
			foreach (GameObject go in s_objects.ToArray()) if (!go.isAsset) DestroyNow(go);
			Coroutines.s_all.Clear();
			s_invokes.Clear();
			s_destroys.Clear();
			while (s_posts.TryDequeue(out _)) { }
			AssetBundle.s_loaded.Clear();
			openedUrls.Clear();
			PlayerPrefs.s_values = null;
			s_pendingScene = null;
			s_loading = 0;
			s_inFrame = s_inEndOfFrame = false;
			s_frame = 0;
			s_time = 0;
			s_deltaTime = 0;
		}

		public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }
		public static bool HasScene(string name) { return name != null && s_scenes.ContainsKey(name); }
		public static void RegisterPrefab(string resourcePath, GameObject prefab)
		{
			prefab.m_asset = true;
			Refresh(prefab);
			s_prefabs[resourcePath] = prefab;
		}
		/// <summary>A new GameObject that is an asset from the start: its components get no callbacks until it is instantiated.</summary>
		public static GameObject Prefab(string name)
		{
			var go = new GameObject(name);
			go.m_asset = true;
			return go;
		}

		internal static void LoadScene(string name)
		{
			if (!HasScene(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
			// Outside a frame, as when host code calls it between frames, the old scene is
			// replaced at once, whereas Unity always finishes the load in a following frame.
			if (s_inFrame) s_pendingScene = name;
			else DoLoadScene(name);
		}
		static void DoLoadScene(string name)
		{
			foreach (GameObject go in Roots()) if (!go.m_dontDestroy) DestroyNow(go);
			s_loading++;
			try { s_scenes[name](); }
			catch (Exception e) { Debug.LogException(e); }
			finally { s_loading--; }
			foreach (GameObject go in Roots()) Refresh(go);
		}

		public static void Post(Action a) { s_posts.Enqueue(a); }

		public static void Frame()
		{
			s_inFrame = true;
			try
			{
				s_frame++;
				// Every frame advances the clock by exactly frameTime, where Unity measures real
				// elapsed time.
				s_deltaTime = frameTime;
				s_time += frameTime;
				if (s_pendingScene != null) { string n = s_pendingScene; s_pendingScene = null; DoLoadScene(n); }
				while (s_posts.TryDequeue(out Action a))
				{
					try { a(); } catch (Exception e) { Debug.LogException(e); }
				}
				List<MonoBehaviour> list = Behaviours();
				foreach (MonoBehaviour mb in list)
					if (!mb.m_started && Runs(mb))
					{
						mb.m_started = true;
						MethodInfo m = FindMethod(mb.GetType(), "Start", 0);
						if (m != null && Call(mb, m, null) is System.Collections.IEnumerator e) Coroutines.Start(mb, e, null);
					}
				foreach (MonoBehaviour mb in list) if (mb.m_started && Runs(mb)) CallMessage(mb, "Update");
				RunInvokes();
				Coroutines.Resume(false);
				foreach (MonoBehaviour mb in Behaviours()) if (mb.m_started && Runs(mb)) CallMessage(mb, "LateUpdate");
				s_inEndOfFrame = true;
				Coroutines.Resume(true);
				s_inEndOfFrame = false;
				foreach (var d in s_destroys.ToArray())
					if (d.at <= s_time + 1e-6) { s_destroys.Remove(d); DestroyNow(d.obj); }
			}
			finally { s_inFrame = s_inEndOfFrame = false; }
		}
		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static void RunSeconds(float s)
		{
			RunUntil(() => false, s);
		}
		public static bool RunUntil(Func<bool> done, float maxSeconds)
		{
			double end = s_time + maxSeconds - 1e-6;
			while (!done())
			{
				if (s_time >= end) return false;
				Frame();
				if (Volatile.Read(ref ioPending) > 0 || Coroutines.WaitsOnIO()) Thread.Sleep(1);
			}
			return true;
		}

		/// <summary>
		/// Clicks the first matching enabled, interactable button in hierarchy order without any
		/// hit test, so a button covered by another is still clicked, unlike a pointer click in
		/// Unity.
		/// </summary>
		public static bool Click(string nameOrPath)
		{
			foreach (GameObject go in HierarchyOrder(false))
			{
				if (!PathMatches(go, nameOrPath)) continue;
				var b = go.GetComponent<UI.Button>();
				if (b == null || !b.enabled || !b.interactable) continue;
				// The event system handles a click inside a frame, so a scene it loads comes in at the next frame.
				bool inFrame = s_inFrame;
				s_inFrame = true;
				try { b.onClick.Invoke(); } finally { s_inFrame = inFrame; }
				return true;
			}
			return false;
		}

		public static string Screen()
		{
			var sb = new System.Text.StringBuilder();
			foreach (GameObject go in HierarchyOrder(false))
			{
				int depth = 0;
				for (Transform t = go.transform.m_parent; t != null; t = t.m_parent) depth++;
				sb.Append(' ', depth * 2).Append(go.name);
				var text = go.GetComponent<UI.Text>();
				if (text != null && text.enabled) sb.Append(": \"").Append(text.text).Append('"');
				var b = go.GetComponent<UI.Button>();
				if (b != null && b.enabled && b.interactable) sb.Append(" [button]");
				sb.AppendLine();
			}
			return sb.ToString();
		}

		// ---- internals shared by the engine types ----

		internal static List<GameObject> Roots() { return s_objects.FindAll(g => g.transform.m_parent == null && !g.m_asset); }

		internal static List<GameObject> HierarchyOrder(bool includeInactive)
		{
			var list = new List<GameObject>();
			foreach (GameObject root in Roots()) Walk(root, includeInactive, list);
			return list;
		}
		static void Walk(GameObject go, bool includeInactive, List<GameObject> list)
		{
			if (!includeInactive && !go.m_activeSelf) return;
			list.Add(go);
			foreach (Transform c in go.transform.m_children.ToArray()) Walk(c.gameObject, includeInactive, list);
		}

		internal static bool PathMatches(GameObject go, string path)
		{
			string[] parts = path.Split('/');
			bool rooted = path.StartsWith("/");
			Transform t = go.transform;
			for (int i = parts.Length - 1; i >= (rooted ? 1 : 0); i--)
			{
				if (t == null || t.name != parts[i]) return false;
				t = t.m_parent;
			}
			return !rooted || t == null;
		}

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in HierarchyOrder(false))
				foreach (Component c in go.m_components) if (c is MonoBehaviour mb) list.Add(mb);
			return list;
		}
		static bool Runs(MonoBehaviour mb) { return !mb.m_destroyed && mb.m_awoken && mb.enabled && mb.gameObject.isLive; }

		internal static Component Attach(GameObject go, Type type)
		{
			GameObject prev = s_attaching;
			s_attaching = go;
			try
			{
				var c = (Component)Activator.CreateInstance(type, true);
				c.m_gameObject = go;
				go.m_components.Add(c);
				return c;
			}
			finally { s_attaching = prev; }
		}

		/// <summary>Brings the callbacks of go's subtree up to date with its active/enabled state.</summary>
		internal static void Refresh(GameObject go)
		{
			if (s_loading > 0 || go.m_destroyed) return;
			bool live = go.isLive;
			foreach (Component c in go.m_components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.m_destroyed) continue;
				if (live)
				{
					if (!mb.m_awoken) { mb.m_awoken = true; CallMessage(mb, "Awake"); }
					if (mb.enabled && !mb.m_enabledNow && go.isLive && !mb.m_destroyed) { mb.m_enabledNow = true; CallMessage(mb, "OnEnable"); }
				}
				if (!live || !mb.enabled)
				{
					if (mb.m_enabledNow) { mb.m_enabledNow = false; CallMessage(mb, "OnDisable"); }
				}
				if (!go.activeInHierarchy) Coroutines.StopWhere(r => r.m_owner == mb);
			}
			foreach (Transform t in go.transform.m_children.ToArray()) Refresh(t.gameObject);
		}

		internal static void DestroyLater(Object obj, float t)
		{
			if ((object)obj == null || obj.m_destroyed) return;
			if (obj is GameObject g && g.isAsset || obj is Component c && c.gameObject.isAsset) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
			s_destroys.Add((obj, s_time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_destroyed) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			if (obj is GameObject go)
			{
				go.transform.m_parent?.m_children.Remove(go.transform);
				Disable(go);
				Kill(go);
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.m_enabledNow) { mb.m_enabledNow = false; CallMessage(mb, "OnDisable"); }
					if (mb.m_awoken) CallMessage(mb, "OnDestroy");
					Forget(mb);
				}
				c.m_destroyed = true;
				c.gameObject.m_components.Remove(c);
			}
			else
			{
				if (obj is AssetBundle ab) AssetBundle.s_loaded.Remove(ab.m_path);
				obj.m_destroyed = true;
			}
		}
		static void Disable(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour mb && mb.m_enabledNow) { mb.m_enabledNow = false; CallMessage(mb, "OnDisable"); }
			foreach (Transform t in go.transform.m_children.ToArray()) Disable(t.gameObject);
		}
		static void Kill(GameObject go)
		{
			if (go.m_destroyed) return;
			foreach (Component c in go.m_components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.m_awoken && !mb.m_destroyed) CallMessage(mb, "OnDestroy");
					Forget(mb);
				}
				c.m_destroyed = true;
			}
			go.m_destroyed = true;
			s_objects.Remove(go);
			foreach (Transform t in go.transform.m_children.ToArray()) Kill(t.gameObject);
		}
		static void Forget(MonoBehaviour mb)
		{
			Coroutines.StopWhere(r => r.m_owner == mb);
			s_invokes.RemoveAll(i => i.owner == mb);
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float time)
		{
			if (FindMethod(mb.GetType(), method, 0) == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called."); return; }
			s_invokes.Add((mb, method, s_time + time, s_frame));
		}
		static void RunInvokes()
		{
			foreach (var i in s_invokes.ToArray())
			{
				if (i.frame >= s_frame || i.at > s_time + 1e-6 || !s_invokes.Remove(i)) continue;
				if (!i.owner.m_destroyed) CallMessage(i.owner, i.method);
			}
		}

		/// <summary>The method Unity would call: the most derived instance method of that name, any visibility, taking at most maxArgs arguments.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int maxArgs)
		{
			lock (s_methods)
			{
				if (s_methods.TryGetValue((type, name, maxArgs), out MethodInfo found)) return found;
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= maxArgs && !m.IsGenericMethodDefinition) { found = m; break; }
				return s_methods[(type, name, maxArgs)] = found;
			}
		}
		static void CallMessage(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			if (m != null) Call(mb, m, null);
		}
		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Host.LoadScene(sceneName); }
	}
}
