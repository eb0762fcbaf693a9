// Stands in for the Unity engine's coroutine scheduler and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		readonly int m_doneFrame;
		public AsyncOperation() { }
		internal AsyncOperation(int doneFrame) { m_doneFrame = doneFrame; }
		public virtual bool isDone { get { return Host.s_frame >= m_doneFrame; } }
		/// <summary>
		/// Progress jumps from 0 straight to 1 on the frame set as done, whereas Unity reports
		/// values in between while loading.
		/// </summary>
		public virtual float progress { get { return isDone ? 1f : 0f; } }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_root;
		internal string m_method;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal int m_waitFrame;
		internal double m_waitUntil;
		internal bool m_done;
		internal Coroutine() { }
	}

	internal static class Coroutines
	{
		internal static readonly List<Coroutine> s_all = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (!owner.gameObject.isLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { m_owner = owner, m_root = routine, m_method = method };
			c.m_stack.Push(routine);
			s_all.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(Coroutine c) { c.m_done = true; s_all.Remove(c); }
		internal static void StopWhere(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_all.FindAll(match)) c.m_done = true;
			s_all.RemoveAll(match);
		}

		static void Finish(Coroutine c)
		{
			Stop(c);
			foreach (Coroutine w in s_all.ToArray())
				if (!w.m_done && ReferenceEquals(w.m_wait, c)) Step(w);
		}

		/// <summary>Runs c until its next yield that waits.</summary>
		static void Step(Coroutine c)
		{
			while (!c.m_done)
			{
				if (c.m_stack.Count == 0) { Finish(c); return; }
				IEnumerator e = c.m_stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); Finish(c); return; }
				if (c.m_done) return;
				if (!more) { c.m_stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.m_stack.Push(nested); continue; }
				if (y is Coroutine child && child.m_done) continue;
				c.m_wait = y;
				c.m_waitFrame = Host.s_frame + (Host.s_inEndOfFrame ? 1 : 0);
				if (y is WaitForSeconds w) c.m_waitUntil = Host.s_time + w.m_seconds;
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (c.m_wait is WaitForEndOfFrame) return endOfFrame && Host.s_frame >= c.m_waitFrame;
			if (endOfFrame) return false;
			if (c.m_wait is Coroutine child) return child.m_done;
			if (Host.s_frame <= c.m_waitFrame) return false;
			switch (c.m_wait)
			{
				case WaitForSeconds _: return Host.s_time >= c.m_waitUntil - 1e-6;
				case AsyncOperation op: return op.isDone;
				case CustomYieldInstruction cy: return !cy.keepWaiting;
				default: return true;
			}
		}

		internal static void Resume(bool endOfFrame)
		{
			foreach (Coroutine c in s_all.ToArray())
			{
				if (c.m_done) continue;
				if (c.m_owner.m_destroyed || !c.m_owner.gameObject.isLive) { Stop(c); continue; }
				bool ready;
				try { ready = Ready(c, endOfFrame); }
				catch (Exception ex) { Debug.LogException(ex); Finish(c); continue; }
				if (ready) Step(c);
			}
		}

		internal static bool WaitsOnIO()
		{
			foreach (Coroutine c in s_all) if (c.m_wait is AsyncOperation || c.m_wait is CustomYieldInstruction) return true;
			return false;
		}
	}
}
