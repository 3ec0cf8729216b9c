// Stand-in for the Unity engine: coroutines and the yield instructions a coroutine can wait on.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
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

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> predicate;

		public WaitWhile(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return predicate(); }
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		private bool done;

		/// <summary>
		/// In Unity a handler added after the operation has completed is called at once. Here it is
		/// only added to the event, so it is never called.
		/// </summary>
		public event Action<AsyncOperation> completed;

		public bool isDone
		{
			get { return done; }
		}

		public float progress
		{
			// Unity reports fractional values while loading goes on. This stub reports only 0, and
			// then 1 from the moment Finish runs.
			get { return done ? 1f : 0f; }
		}

		/// <summary>Stand-in only: marks the operation done and raises completed.</summary>
		protected internal void Finish()
		{
			if (!done)
			{
				done = true;
				if (completed != null)
				{
					completed(this);
				}
			}
		}
	}

	/// <summary>A running coroutine: an enumerator stepped by the frame loop for its owner.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		internal bool done;
		private object waitingFor;
		private int yieldFrame;
		private float resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
		}

		internal bool WaitsForEndOfFrame
		{
			get { return waitingFor is WaitForEndOfFrame; }
		}

		internal bool IsReady(bool endOfFrame)
		{
			if (done || endOfFrame != WaitsForEndOfFrame)
			{
				return false;
			}
			if (endOfFrame)
			{
				return true;
			}
			if (waitingFor is Coroutine)
			{
				return ((Coroutine)waitingFor).done;
			}
			if (waitingFor is AsyncOperation)
			{
				return ((AsyncOperation)waitingFor).isDone;
			}
			if (waitingFor is WaitForSeconds)
			{
				return yieldFrame < Time.frameCount && Time.time >= resumeAt;
			}
			return yieldFrame < Time.frameCount;
		}

		internal void Step()
		{
			waitingFor = null;
			bool moved;
			try
			{
				moved = routine.MoveNext();
			}
			catch (Exception e)
			{
				EngineLoop.Report(e);
				moved = false;
			}
			if (!moved)
			{
				done = true;
				return;
			}
			yieldFrame = Time.frameCount;
			object current = routine.Current;
			if (current is IEnumerator)
			{
				current = owner.StartCoroutine((IEnumerator)current) ?? (object)new Coroutine(owner, null, null) { done = true };
			}
			else if (current is WaitForSeconds)
			{
				resumeAt = Time.time + ((WaitForSeconds)current).seconds;
			}
			waitingFor = current;
		}
	}
}
