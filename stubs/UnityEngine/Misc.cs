// Stands in for the Unity engine's Debug, Random, attributes, AnimationCurve and Animator.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		/// <summary>
		/// Draws nothing, whereas Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		/// <summary>
		/// Does nothing, whereas Unity pauses the Editor.
		/// </summary>
		public static void Break() { }
		public static void DebugBreak() { }
	}

	public static class Random
	{
		static readonly System.Random s_random = new System.Random();
		public static int Range(int min, int max) { return max > min ? s_random.Next(min, max) : min; }
		public static float Range(float min, float max) { return min + (float)s_random.NextDouble() * (max - min); }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute
	{
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>Piecewise-linear between keys; with no keys (the designer's curve is not available) it is the line from (0,0) to (1,1).</summary>
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}
		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0) return Mathf.Clamp01(time);
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
				}
			return keys[keys.Length - 1].value;
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string m_name;
		readonly float m_length;
		internal AnimatorStateInfo(string name, float length) { m_name = name; m_length = length; }
		public float length { get { return m_length; } }
		public bool IsName(string name) { return m_name == name; }
	}

	/// <summary>Plays named states; every state lasts 1 s.</summary>
	public class Animator : Behaviour
	{
		[NonSerialized] string m_state;
		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		/// <summary>
		/// Ignores layer and normalizedTime, and the state switches at once, so
		/// GetCurrentAnimatorStateInfo sees it straight away; Unity applies Play at the Animator's
		/// next update.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime) { m_state = stateName; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(m_state, 1f);
		}
	}
}
