// Stands in for Unity's coroutines: Coroutine, YieldInstruction, WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, AsyncOperation.
using System;
using System.Collections;

namespace UnityEngine {
	public class YieldInstruction {}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {}

	// Yielded as an IEnumerator: runs as a nested coroutine, one step a frame, until keepWaiting is false.
	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext () { return keepWaiting; }
		public virtual void Reset () {}
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction {
		readonly float until;
		public WaitForSecondsRealtime (float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}

	public class AsyncOperation : YieldInstruction {
		internal int scene;
		public bool allowSceneActivation { get; set; } = true;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction {
		enum Wait { Null, Seconds, EndOfFrame, Child, Async }

		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		Coroutine waiter;
		Wait wait;
		int frame;
		bool yieldedAtEndOfFrame;
		double until;
		AsyncOperation op;

		internal static Coroutine Start (MonoBehaviour owner, IEnumerator routine) {
			// A null routine gives null in this stub, unlike Unity, whose StartCoroutine throws a
			// NullReferenceException for it.
			if (routine == null) return null;
			if (owner.destroyed || !owner.go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			PlayerLoop.coroutines.Add(c);
			c.Advance();
			return c;
		}

		internal static void StopAll (MonoBehaviour owner) {
			foreach (Coroutine c in PlayerLoop.coroutines)
				if (ReferenceEquals(c.owner, owner)) c.done = true;
		}

		// One pass: the frame's resumption after Update, or the end-of-frame one.
		internal static void Run (bool endOfFrame) {
			var list = PlayerLoop.coroutines;
			int n = list.Count;
			for (int i = 0; i < n; i++) {
				Coroutine c = list[i];
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
				if (c.Ready(endOfFrame)) c.Advance();
			}
			list.RemoveAll(c => c.done);
		}

		bool Ready (bool endOfFrame) {
			bool later = frame < Time.frameCount;
			switch (wait) {
				case Wait.Null: return !endOfFrame && later;
				case Wait.Seconds: return !endOfFrame && later && Time.t + 1e-5 >= until;
				case Wait.EndOfFrame: return endOfFrame && (later || !yieldedAtEndOfFrame);
				case Wait.Async: return !endOfFrame && op.isDone;
				default: return false;
			}
		}

		void Advance () {
			for (int guard = 0; guard < 1000; guard++) {
				bool more;
				try { more = routine.MoveNext(); } catch (Exception e) { PlayerLoop.LogException(e); more = false; }
				if (done) return;
				if (!more) {
					done = true;
					if (waiter != null && !waiter.done) { Coroutine w = waiter; waiter = null; w.Advance(); }
					return;
				}
				frame = Time.frameCount;
				yieldedAtEndOfFrame = PlayerLoop.inEndOfFrame;
				object y = routine.Current;
				if (y is WaitForSeconds ws) { wait = Wait.Seconds; until = Time.t + ws.seconds; }
				else if (y is WaitForEndOfFrame) wait = Wait.EndOfFrame;
				else if (y is AsyncOperation ao) { wait = Wait.Async; op = ao; }
				else if (y is Coroutine || y is IEnumerator) {
					Coroutine child = y as Coroutine ?? Start(owner, (IEnumerator)y);
					// A child that has already finished lets this one go on at once.
					if (child == null || child.done) continue;
					child.waiter = this;
					wait = Wait.Child;
				}
				else wait = Wait.Null;
				return;
			}
			wait = Wait.Null;
		}
	}
}
