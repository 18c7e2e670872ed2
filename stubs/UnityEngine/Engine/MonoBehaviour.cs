// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, its messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Engine.Call(this, methodName, value) as IEnumerator;
			return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.methodName == methodName)
					c.Stop();
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.Stop();
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.routine == routine)
					c.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
				c.Stop();
		}

		public void Invoke(string methodName, float time)
		{
			Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, time = Time.time + time, repeat = -1 });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, time = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke()
		{
			Engine.timers.RemoveAll(t => t.owner == this && t.method != null);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.timers.RemoveAll(t => t.owner == this && t.method == methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return Engine.timers.Exists(t => t.owner == this && t.method == methodName);
		}

		public bool IsInvoking()
		{
			return Engine.timers.Exists(t => t.owner == this && t.method != null);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WaitForFixedUpdate : YieldInstruction
	{
	}

	public class WaitForEndOfFrame : YieldInstruction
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

		public virtual void Reset()
		{
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone
		{
			// Always true in this stub, so an operation that does not override it counts as
			// finished at once; in Unity isDone stays false until the work completes.
			get { return true; }
		}

		public virtual float progress
		{
			get { return isDone ? 1f : 0f; }
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal Func<bool> waiting;

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}

		/// <summary>Runs the routine up to its next yield; false once it has ended.</summary>
		internal void Step()
		{
			if (done)
				return;
			if (waiting != null)
			{
				if (waiting())
					return;
				waiting = null;
			}
			bool more;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
			{
				Stop();
				return;
			}
			object y = routine.Current;
			// Null, WaitForFixedUpdate and WaitForEndOfFrame all resume on the next frame in this
			// stub, whereas Unity resumes WaitForFixedUpdate after the next physics step and
			// WaitForEndOfFrame at the end of the current frame.
			if (y == null || y is WaitForFixedUpdate || y is WaitForEndOfFrame)
			{
				long frame = Engine.frameCount;
				waiting = () => Engine.frameCount == frame;
			}
			else if (y is WaitForSeconds w)
			{
				float until = Time.time + w.seconds;
				waiting = () => Time.time < until;
			}
			else if (y is Coroutine c)
			{
				waiting = () => !c.done;
			}
			else if (y is CustomYieldInstruction cy)
			{
				waiting = () => cy.keepWaiting;
			}
			else if (y is AsyncOperation op)
			{
				waiting = () => !op.isDone;
			}
			else if (y is IEnumerator nested)
			{
				Coroutine inner = Engine.StartCoroutine(owner, nested, null);
				waiting = () => !inner.done;
			}
			else
			{
				long frame = Engine.frameCount;
				waiting = () => Engine.frameCount == frame;
			}
		}
	}
}
