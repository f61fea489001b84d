// Stand-in for Unity's coroutine scheduler, yield instructions, WWW and Invoke timers (headless, frame-driven).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		/// <summary>Waits in scaled time (Time.timeScale applies).</summary>
		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !predicate(); }
		}
	}

	/// <summary>A running coroutine: the routine and the nested routines it yielded, innermost last.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly List<IEnumerator> stack = new List<IEnumerator>();
		internal bool done;
		internal EngineHost.Phase waitPhase;
		internal int yieldFrame;
		internal double resumeAt;
		internal CustomYieldInstruction custom;
		internal Coroutine waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
			stack.Add(routine);
		}
	}

	/// <summary>
	/// Fetches the URL with System.Net.Http in the background. A coroutine that yields it resumes on
	/// the next frame once the download has finished (the frame waits for it, up to 30 s, so runs
	/// stay repeatable).
	/// </summary>
	public class WWW : CustomYieldInstruction
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		private readonly Task<string> task;
		private string body;
		private string failure;

		public WWW(string url)
		{
			try
			{
				task = client.GetStringAsync(url);
			}
			catch (Exception e)
			{
				task = Task.FromException<string>(e);
			}
		}

		/// <summary>
		/// Blocks on the download and never asks to wait, unlike Unity's WWW, whose keepWaiting
		/// stays true until the request is done. A yielding coroutine still resumes only on a later
		/// frame.
		/// </summary>
		public override bool keepWaiting
		{
			get
			{
				Finish();
				return false;
			}
		}

		public string text
		{
			get
			{
				Finish();
				return body ?? "";
			}
		}

		public string error
		{
			get
			{
				Finish();
				return failure;
			}
		}

		internal void Finish()
		{
			if (body != null || failure != null)
				return;
			try
			{
				body = task.GetAwaiter().GetResult();
			}
			catch (Exception e)
			{
				failure = e.GetBaseException().Message;
			}
		}
	}

	public static partial class EngineHost
	{
		internal enum Phase
		{
			Update,
			Fixed,
			EndOfFrame
		}

		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				Log("StartCoroutine: the routine is null");
				return null;
			}
			if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
			{
				Log("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in coroutines)
			{
				if (!c.done && ReferenceEquals(c.owner, owner) && ReferenceEquals(c.routine, routine))
					c.done = true;
			}
		}

		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines)
			{
				if (ReferenceEquals(c.owner, owner))
					c.done = true;
			}
		}

		/// <summary>Steps the coroutine until it yields a wait (nested routines run at once, as in Unity).</summary>
		private static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack[c.stack.Count - 1];
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					LogException(e);
					c.done = true;
					return;
				}
				if (c.done)
					return;
				if (!more)
				{
					c.stack.RemoveAt(c.stack.Count - 1);
					if (c.stack.Count == 0)
						c.done = true;
					continue;
				}
				object yielded = top.Current;
				c.yieldFrame = frameCount;
				c.waitPhase = Phase.Update;
				c.custom = null;
				c.waitFor = null;
				c.resumeAt = 0;
				if (yielded is WaitForSeconds)
				{
					c.resumeAt = time + ((WaitForSeconds)yielded).seconds;
				}
				else if (yielded is WaitForFixedUpdate)
				{
					c.waitPhase = Phase.Fixed;
				}
				else if (yielded is WaitForEndOfFrame)
				{
					c.waitPhase = Phase.EndOfFrame;
				}
				else if (yielded is CustomYieldInstruction)
				{
					c.custom = (CustomYieldInstruction)yielded;
				}
				else if (yielded is Coroutine)
				{
					c.waitFor = (Coroutine)yielded;
				}
				else if (yielded is IEnumerator)
				{
					c.stack.Add((IEnumerator)yielded);
					continue;
				}
				return;
			}
		}

		private static void ResumeCoroutines(Phase phase)
		{
			Coroutine[] list = coroutines.ToArray();
			foreach (Coroutine c in list)
			{
				if (c.done || c.waitPhase != phase)
					continue;
				if (phase == Phase.Update)
				{
					if (c.yieldFrame >= frameCount)
						continue;
					if (c.resumeAt > 0 && time + 1e-5 < c.resumeAt)
						continue;
					if (c.waitFor != null && !c.waitFor.done)
						continue;
					if (c.custom != null)
					{
						WWW www = c.custom as WWW;
						if (www != null)
						{
							www.Finish();
						}
						else
						{
							bool wait;
							try
							{
								wait = c.custom.keepWaiting;
							}
							catch (Exception e)
							{
								LogException(e);
								c.done = true;
								continue;
							}
							if (wait)
								continue;
						}
					}
				}
				Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---------------------------------------------------------------- Invoke and animation-event timers

		private sealed class Timer
		{
			internal double due;
			internal int frame;
			internal long order;
			internal MonoBehaviour owner;
			internal string method;
			internal Action action;
		}

		private static readonly List<Timer> timers = new List<Timer>();
		private static long timerOrder;

		internal static void ScheduleInvoke(MonoBehaviour owner, string methodName, float delay)
		{
			timers.Add(new Timer { due = time + delay, frame = frameCount, order = timerOrder++, owner = owner, method = methodName });
		}

		internal static void ScheduleAction(float delay, Action action)
		{
			timers.Add(new Timer { due = time + delay, frame = frameCount, order = timerOrder++, action = action });
		}

		private static void RunTimers()
		{
			List<Timer> due = new List<Timer>();
			foreach (Timer t in timers)
			{
				if (t.frame < frameCount && time + 1e-5 >= t.due)
					due.Add(t);
			}
			if (due.Count == 0)
				return;
			due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.order.CompareTo(b.order));
			foreach (Timer t in due)
			{
				timers.Remove(t);
				if (t.action != null)
				{
					try
					{
						t.action();
					}
					catch (Exception e)
					{
						LogException(e);
					}
					continue;
				}
				if (!t.owner.IsAlive)
					continue;
				MethodInfo m = FindMethod(t.owner.GetType(), t.method, null);
				if (m == null || m.GetParameters().Length != 0)
				{
					Log("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
					continue;
				}
				CallMethod(m, t.owner, null);
			}
		}
	}
}
