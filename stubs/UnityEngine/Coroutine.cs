// Stand-in for Unity's coroutine types (Unity engine scripting): YieldInstruction, Coroutine, WaitForSeconds,
// WaitForEndOfFrame, AsyncOperation, and the scheduler that resumes coroutines during EngineHost.Frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
		/// <summary>A coroutine yielding this instruction resumes once this turns false.</summary>
		internal virtual bool keepWaiting { get { return false; } }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal string levelName;
		internal int startFrame;
		internal bool done;

		public bool isDone { get { return done; } }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		internal override bool keepWaiting { get { return !done; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, Routine, Instruction }
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal Wait wait;
		internal int frame;
		internal double until;
		internal YieldInstruction instruction;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
		internal override bool keepWaiting { get { return !done; } }
	}

	internal static class Coroutines
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		internal static bool inEndOfFrame;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (owner.destroyed || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			if (routine == null) throw new NullReferenceException("routine is null");
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			running.Add(co);
			Step(co);
			return co;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine co in running.ToArray())
				if (co.owner == (object)owner && !co.done && which(co)) { co.done = true; running.Remove(co); }
		}

		internal static void StopAll(MonoBehaviour owner) { Stop(owner, c => true); }

		/// <summary>Runs the routine to its next yield and records what it waits for.</summary>
		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				bool more;
				// An exception thrown by the routine ends the coroutine and is rethrown to
				// whatever stepped it, either StartCoroutine's caller or the frame pass, unlike
				// Unity, which logs the exception and lets its caller go on.
				try { more = co.routine.MoveNext(); }
				catch { Finish(co); throw; }
				if (!more) { Finish(co); return; }
				object y = co.routine.Current;
				co.frame = Time.frameCount;
				co.instruction = null;
				if (y is WaitForSeconds ws) { co.wait = Coroutine.Wait.Seconds; co.until = Time.now + ws.seconds; }
				else if (y is WaitForEndOfFrame)
				{
					co.wait = Coroutine.Wait.EndOfFrame;
					co.frame = World.inFrame && !inEndOfFrame ? Time.frameCount : Time.frameCount + 1;
				}
				else if (y is IEnumerator || y is Coroutine)
				{
					Coroutine child = y as Coroutine ?? Start(co.owner, (IEnumerator)y, null);
					if (child == null || child.done) continue;
					co.wait = Coroutine.Wait.Routine;
					child.waiters.Add(co);
				}
				else if (y is YieldInstruction yi) { co.wait = Coroutine.Wait.Instruction; co.instruction = yi; }
				else co.wait = Coroutine.Wait.Frame;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			running.Remove(co);
			foreach (Coroutine w in co.waiters.ToArray()) if (!w.done) Step(w);
		}

		/// <summary>The pass after Update: resumes what waited for the next frame, for time, or for an operation.</summary>
		internal static void Resume()
		{
			foreach (Coroutine co in running.ToArray())
			{
				if (co.done || Time.frameCount <= co.frame) continue;
				bool ready = co.wait == Coroutine.Wait.Frame
					|| (co.wait == Coroutine.Wait.Seconds && Time.now >= co.until - 1e-6)
					|| (co.wait == Coroutine.Wait.Instruction && !co.instruction.keepWaiting);
				if (ready) Step(co);
			}
		}

		internal static void ResumeEndOfFrame()
		{
			inEndOfFrame = true;
			try
			{
				foreach (Coroutine co in running.ToArray())
					if (!co.done && co.wait == Coroutine.Wait.EndOfFrame && co.frame <= Time.frameCount) Step(co);
			}
			finally { inEndOfFrame = false; }
		}
	}
}
