// Stands in for LeanTween (the tweening library): moves and scales on the engine stand-in's frame clock.
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { notUsed, linear, animationCurve, easeInSine }

public class LTDescr
{
	internal GameObject go;
	internal int kind; // 0 local position, 1 local scale
	internal Vector3 from, to;
	internal bool started;
	internal float time, passed;
	internal AnimationCurve curve;
	internal LeanTweenType ease = LeanTweenType.linear;

	public LTDescr setEase(LeanTweenType ease_) { ease = ease_; return this; }
	public LTDescr setEase(AnimationCurve curve_) { curve = curve_; ease = LeanTweenType.animationCurve; return this; }
	public LTDescr setEaseInSine() { ease = LeanTweenType.easeInSine; return this; }

	internal float Ratio(float t)
	{
		if (ease == LeanTweenType.easeInSine) return 1f - (float)System.Math.Cos(t * System.Math.PI * 0.5);
		if (ease == LeanTweenType.animationCurve && curve != null) return curve.Evaluate(t);
		return t;
	}
}

public static class LeanTween
{
	class Runner : MonoBehaviour
	{
		void Update() { Step(Time.deltaTime); }
	}

	static readonly List<LTDescr> s_tweens = new List<LTDescr>();
	static Runner s_runner;

	static LTDescr Add(GameObject go_, int kind_, Vector3 to_, float time_)
	{
		if (s_runner == null)
		{
			s_tweens.Clear();
			var g = new GameObject("~LeanTween");
			Object.DontDestroyOnLoad(g);
			s_runner = g.AddComponent<Runner>();
		}
		// A new tween of the same property on the same object replaces the running one.
		s_tweens.RemoveAll(t => t.go == go_ && t.kind == kind_);
		var d = new LTDescr { go = go_, kind = kind_, to = to_, time = time_ };
		s_tweens.Add(d);
		if (time_ <= 0f) Step(0f);
		return d;
	}

	static void Step(float dt_)
	{
		foreach (LTDescr d in s_tweens.ToArray())
		{
			if (d.go == null) { s_tweens.Remove(d); continue; }
			Transform t = d.go.transform;
			if (!d.started) { d.started = true; d.from = d.kind == 0 ? t.localPosition : t.localScale; }
			else d.passed += dt_;
			float r = d.time <= 0f ? 1f : Mathf.Clamp01(d.passed / d.time);
			Vector3 v = d.from + (d.to - d.from) * (r >= 1f ? 1f : d.Ratio(r));
			if (d.kind == 0) t.localPosition = v; else t.localScale = v;
			if (r >= 1f) s_tweens.Remove(d);
		}
	}

	public static LTDescr moveLocal(GameObject go_, Vector3 to_, float time_) { return Add(go_, 0, to_, time_); }
	/// <summary>
	/// Unlike LeanTween, which tweens only x, this stub tweens all three axes toward their values
	/// at the time of the call, so a y or z change made meanwhile is pulled back, and it replaces a
	/// running moveLocalY on the same object.
	/// </summary>
	public static LTDescr moveLocalX(GameObject go_, float x_, float time_) { Vector3 p = go_.transform.localPosition; p.x = x_; return Add(go_, 0, p, time_); }
	public static LTDescr moveLocalY(GameObject go_, float y_, float time_) { Vector3 p = go_.transform.localPosition; p.y = y_; return Add(go_, 0, p, time_); }
	public static LTDescr scaleY(GameObject go_, float y_, float time_) { Vector3 s = go_.transform.localScale; s.y = y_; return Add(go_, 1, s, time_); }
}
