// Stands in for the Unity engine: Object, GameObject, Component, Transform, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool m_destroyed;
		[NonSerialized] string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value ?? ""; } }

		static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Host.DestroyLater(obj, t); }
		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Flags the root of the target's hierarchy even when the target is a child; Unity
			// works only on root GameObjects and their components, and warns otherwise.
			if (go != null) go.transform.root.gameObject.m_dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { Object[] a = FindObjectsOfType(type); return a.Length > 0 ? a[0] : null; }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Host.HierarchyOrder(false))
			{
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_components)
					if (type.IsInstanceOfType(c) && !c.m_destroyed) found.Add(c);
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original); }
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> m_components = new List<Component>();
		[NonSerialized] internal bool m_activeSelf = true, m_asset, m_dontDestroy;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			Host.s_objects.Add(this);
			// Every new GameObject gets a RectTransform as its first component, which transform
			// returns; Unity gives it a plain Transform.
			Host.Attach(this, typeof(RectTransform));
		}

		public Transform transform { get { return (Transform)m_components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy { get { return !m_destroyed && m_activeSelf && (transform.m_parent == null || transform.m_parent.gameObject.activeInHierarchy); } }
		internal bool isAsset { get { return transform.root.gameObject.m_asset; } }
		internal bool isLive { get { return activeInHierarchy && !isAsset; } }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			Host.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			Component c = Host.Attach(this, componentType);
			Serialization.FillDefaults(c, 0);
			Host.Refresh(this);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Host.HierarchyOrder(false))
				if (Host.PathMatches(go, name)) return go;
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			if (!activeInHierarchy) return;
			int receivers = 0;
			foreach (Component c in m_components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_destroyed) continue;
				MethodInfo m = Host.FindMethod(c.GetType(), methodName, 1);
				if (m == null) continue;
				receivers++;
				Host.Call(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
			if (receivers == 0) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_gameObject;

		public Component() { m_gameObject = Host.s_attaching; }

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject?.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
	}

	public class Transform : Component
	{
		Vector3 m_localPosition, m_localScale = Vector3.one, m_localEulerAngles;
		[NonSerialized] internal Transform m_parent;
		[NonSerialized] internal List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 localEulerAngles { get { return m_localEulerAngles; } set { m_localEulerAngles = value; } }

		public Transform parent { get { return m_parent; } set { SetParent(value); } }
		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public void SetParent(Transform p) { SetParent(p, true); }
		/// <summary>
		/// Ignores worldPositionStays, so local position, scale and angles are kept as they are;
		/// given true, Unity changes them so that the world pose stays the same.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_parent)) return;
			for (Transform t = p; t != null; t = t.m_parent)
				if (t == this) { Debug.LogError("Cannot make a Transform a child of itself."); return; }
			m_parent?.m_children.Remove(this);
			m_parent = p;
			p?.m_children.Add(this);
			Host.Refresh(gameObject);
		}

		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				t = t.m_children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public int GetSiblingIndex()
		{
			return m_parent != null ? m_parent.m_children.IndexOf(this) : Host.Roots().IndexOf(gameObject);
		}
		public void SetSiblingIndex(int index)
		{
			// Leaves a root transform where it is, whereas Unity also reorders root objects in the
			// scene.
			if (m_parent == null) return;
			m_parent.m_children.Remove(this);
			m_parent.m_children.Insert(Math.Max(0, Math.Min(index, m_parent.m_children.Count)), this);
		}
	}

	public sealed class RectTransform : Transform
	{
		Vector2 m_sizeDelta = new Vector2(100f, 100f);
		public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set { if (m_enabled == value) return; m_enabled = value; Host.Refresh(gameObject); }
		}
		internal bool isActiveAndEnabled { get { return m_enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_awoken, m_enabledNow, m_started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Host.FindMethod(GetType(), methodName, 1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object r = Host.Call(this, m, m.GetParameters().Length == 1 ? new[] { value } : null);
			return r is IEnumerator e ? Coroutines.Start(this, e, methodName) : null;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_owner == this) Coroutines.Stop(routine); }
		public void StopCoroutine(IEnumerator routine) { Coroutines.StopWhere(c => c.m_owner == this && c.m_root == routine); }
		public void StopCoroutine(string methodName) { Coroutines.StopWhere(c => c.m_owner == this && c.m_method == methodName); }
		public void StopAllCoroutines() { Coroutines.StopWhere(c => c.m_owner == this); }

		public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time); }
		public void CancelInvoke() { Host.s_invokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string methodName) { Host.s_invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
		public bool IsInvoking() { return Host.s_invokes.Exists(i => i.owner == this); }
		public bool IsInvoking(string methodName) { return Host.s_invokes.Exists(i => i.owner == this && i.method == methodName); }
	}
}
