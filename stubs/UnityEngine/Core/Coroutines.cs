// Stand-in for the Unity engine's coroutines (headless): the yield instructions and the scheduler that resumes them in the player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }

		public object Current {
			get { return null; }
		}

		public bool MoveNext() {
			return keepWaiting;
		}

		public void Reset() {
		}
	}

	public class AsyncOperation : YieldInstruction {
		internal int sceneIndex;

		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction {
		internal enum Wait { Frame, Seconds, Routine, Operation }

		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
		internal Wait wait;
		internal int yieldFrame;
		internal double resumeAt;
		internal AsyncOperation operation;
		internal bool done;

		internal Coroutine() {
		}
	}

	internal static class Coroutines {
		static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName) {
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner.go.LiveActive) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, methodName = methodName };
			c.stack.Push(routine);
			running.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match) {
			foreach (Coroutine c in running) {
				if (!c.done && ReferenceEquals(c.owner, owner) && match(c)) c.done = true;
			}
		}

		static void Step(Coroutine c) {
			while (!c.done) {
				IEnumerator top = c.stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					c.done = true;
					return;
				}
				if (c.done) return;
				if (!moved) {
					c.stack.Pop();
					if (c.stack.Count == 0) {
						Finish(c);
						return;
					}
					continue;
				}
				object current = top.Current;
				c.yieldFrame = Time.frameCount;
				c.wait = Coroutine.Wait.Frame;
				switch (current) {
					case WaitForSeconds w:
						c.wait = Coroutine.Wait.Seconds;
						c.resumeAt = Time.now + w.seconds;
						return;
					case Coroutine other:
						if (!other.done) {
							c.wait = Coroutine.Wait.Routine;
							other.waiters.Add(c);
						}
						return;
					case AsyncOperation op:
						if (!op.isDone) {
							c.wait = Coroutine.Wait.Operation;
							c.operation = op;
						}
						return;
					case IEnumerator nested:
						c.stack.Push(nested);
						continue;
					// Null and any yield instruction not handled above resume after the next
					// frame's Update here; Unity resumes WaitForFixedUpdate after a fixed step and
					// WaitForEndOfFrame after rendering.
					default:
						return;
				}
			}
		}

		static void Finish(Coroutine c) {
			c.done = true;
			foreach (Coroutine waiter in c.waiters.ToArray()) {
				if (!waiter.done && waiter.wait == Coroutine.Wait.Routine) Step(waiter);
			}
			c.waiters.Clear();
		}

		internal static void ResumeAfterUpdate() {
			int frame = Time.frameCount;
			double now = Time.now;
			foreach (Coroutine c in running.ToArray()) {
				if (c.done || c.yieldFrame >= frame) continue;
				bool due = c.wait switch {
					Coroutine.Wait.Frame => true,
					Coroutine.Wait.Seconds => now >= c.resumeAt,
					Coroutine.Wait.Operation => c.operation.isDone,
					_ => false
				};
				if (due) Step(c);
			}
		}

		internal static void Compact() {
			running.RemoveAll(c => c.done);
		}

		internal static void Reset() {
			foreach (Coroutine c in running) c.done = true;
			running.Clear();
		}
	}
}
