// Stand-in for the Unity engine: MonoBehaviour with Invoke by name and coroutines that yield null,
// WaitForSeconds, WWW or another coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time)
		{
			Engine.invocations.Add(new Engine.Invocation { target = this, method = methodName, time = Time.time + time });
		}

		public void CancelInvoke() { Engine.invocations.RemoveAll(i => i.target == this); }

		public void CancelInvoke(string methodName) { Engine.invocations.RemoveAll(i => i.target == this && i.method == methodName); }

		public bool IsInvoking(string methodName) { return Engine.invocations.Any(i => i.target == this && i.method == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine(this, routine, null);
			Engine.coroutines.Add(co);
			co.Advance();
			return co;
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = this.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			var co = new Coroutine(this, routine, methodName);
			Engine.coroutines.Add(co);
			co.Advance();
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in Engine.coroutines.Where(c => c.owner == this && c.name == methodName).ToList()) co.Stop();
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in Engine.coroutines.Where(c => c.owner == this).ToList()) co.Stop();
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction {}

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction {}

	public class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string name;
		internal bool done;
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		private object waitingFor;
		private float waitUntil;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			this.owner = owner;
			this.name = name;
			this.stack.Push(routine);
		}

		internal void Stop()
		{
			this.done = true;
			Engine.coroutines.Remove(this);
		}

		internal bool Waiting()
		{
			if (this.waitUntil > Time.time) return true;
			var other = this.waitingFor as Coroutine;
			if (other != null && !other.done) return true;
			// A WaitForEndOfFrame falls through every check, so it adds no wait and acts like a
			// yielded null, while Unity resumes such a coroutine at the end of the current frame.
			var www = this.waitingFor as WWW;
			return www != null && !www.isDone;
		}

		internal void Advance()
		{
			this.waitingFor = null;
			while (this.stack.Count > 0 && !this.done)
			{
				bool more;
				try
				{
					more = this.stack.Peek().MoveNext();
				}
				catch (Exception e)
				{
					Engine.Report(e);
					this.Stop();
					return;
				}
				if (!more) { this.stack.Pop(); continue; }
				object current = this.stack.Peek().Current;
				var nested = current as IEnumerator;
				if (nested != null) { this.stack.Push(nested); continue; }
				var wait = current as WaitForSeconds;
				if (wait != null) this.waitUntil = Time.time + wait.seconds;
				this.waitingFor = current;
				return;
			}
			this.Stop();
		}
	}
}
