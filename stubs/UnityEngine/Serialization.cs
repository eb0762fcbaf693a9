// Stands in for the Unity engine's serializer: default values of serialized fields and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serialization
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }
		static bool IsSystem(Type t) { return t.Assembly == typeof(object).Assembly || (t.Namespace ?? "").StartsWith("System"); }

		internal static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& !IsSystem(t) && t.IsDefined(typeof(SerializableAttribute), false);
		}
		static bool IsSerializableType(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
			return IsSerializableElement(t);
		}
		static bool IsSerializableElement(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType) return IsEngine(t) || !IsSystem(t) && t.IsDefined(typeof(SerializableAttribute), false);
			return IsSerializableClass(t);
		}
		/// <summary>A field Unity serializes: public or [SerializeField] (any field of the engine's own types), not static, readonly or [NonSerialized], of a serializable type.</summary>
		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || IsEngine(f.DeclaringType)) && IsSerializableType(f.FieldType);
		}
		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if (IsSerialized(f)) yield return f;
		}

		static object New(Type t)
		{
			ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
		}

		/// <summary>What the serializer leaves in a fresh component: "" for strings, empty arrays and lists, instances of serializable classes.</summary>
		internal static void FillDefaults(object o, int depth)
		{
			foreach (FieldInfo f in SerializedFields(o.GetType()))
			{
				Type t = f.FieldType;
				if (t.IsValueType || typeof(Object).IsAssignableFrom(t) || f.GetValue(o) != null) continue;
				if (t == typeof(string)) f.SetValue(o, "");
				else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType) f.SetValue(o, Activator.CreateInstance(t));
				else if (depth < 7)
				{
					// A nested serializable class is created only while depth is under 7, so
					// deeper fields stay null; Unity's serializer goes down to a depth of 10.
					object v = New(t);
					FillDefaults(v, depth + 1);
					f.SetValue(o, v);
				}
			}
		}

		/// <summary>Copies the serialized fields of from into to, mapping references to objects of the copied tree.</summary>
		internal static void Copy(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), map));
		}
		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object m) ? m : o;
				case string _: return v;
				// Gives the copy a new, empty event, so persistent listeners are not carried over;
				// Unity's Instantiate copies them.
				case Events.UnityEventBase _: return Activator.CreateInstance(v.GetType());
				case Array a:
					Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
					return na;
				case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (object e in l) nl.Add(CopyValue(e, map));
					return nl;
			}
			Type vt = v.GetType();
			// Serializable structs of the game are copied field by field too, so their references are mapped.
			bool gameStruct = vt.IsValueType && !vt.IsPrimitive && !vt.IsEnum && !IsEngine(vt) && !IsSystem(vt) && vt.IsDefined(typeof(SerializableAttribute), false);
			if (!IsSerializableClass(vt) && !gameStruct) return v;
			object n = New(vt);
			Copy(v, n, map);
			return n;
		}
	}

	internal static class Cloner
	{
		internal static Object Instantiate(Object original)
		{
			if ((object)original == null || original.m_destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				Serialization.Copy(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject root = CreateTree(src, null, map);
			foreach (KeyValuePair<Object, Object> p in map) if (p.Key is Component) Serialization.Copy(p.Key, p.Value, map);
			root.name = src.name + "(Clone)";
			Host.Refresh(root);
			return map[original];
		}

		static GameObject CreateTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name);
			go.m_activeSelf = src.m_activeSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null) { go.transform.m_parent = parent; parent.m_children.Add(go.transform); }
			foreach (Component c in src.m_components)
				if (!(c is Transform)) map[c] = Host.Attach(go, c.GetType());
			foreach (Transform child in src.transform.m_children) CreateTree(child.gameObject, go.transform, map);
			return go;
		}
	}
}
