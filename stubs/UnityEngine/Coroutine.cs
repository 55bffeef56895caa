// Stand-in for the Unity engine's coroutines: an IEnumerator stepped once a frame after Update,
// waiting on null (next frame), WaitForSeconds (game time), a nested IEnumerator or started
// Coroutine, and WWW (until the download ends).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction {
		static readonly List<Coroutine> running = new List<Coroutine>();
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		readonly MonoBehaviour owner;
		object waitingOn;
		float waitUntil;
		int yieldFrame;
		internal bool done;

		Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			stack.Push(routine);
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine) {
			if(routine == null) return null;
			Coroutine c = new Coroutine(owner, routine);
			if(!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return c;
			}
			owner.coroutines.Add(c);
			running.Add(c);
			c.Step();
			return c;
		}

		internal void Stop() {
			done = true;
			running.Remove(this);
			owner.coroutines.Remove(this);
		}

		void Step() {
			while(stack.Count > 0 && !done) {
				IEnumerator top = stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch(Exception e) {
					Debug.LogException(e);
					Stop();
					return;
				}
				if(done) return;
				if(!more) { stack.Pop(); continue; }
				object y = top.Current;
				if(y is IEnumerator nested) { stack.Push(nested); continue; }
				waitingOn = y;
				yieldFrame = Time.frameCount;
				if(y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
				return;
			}
			Stop();
		}

		bool Ready() {
			object w = waitingOn;
			// A WaitForSeconds ends once game time comes within 1e-4 of its end time, so float
			// rounding in the summed frame times does not hold the coroutine back one extra frame.
			if(w is WaitForSeconds) return Time.time + 1e-4f >= waitUntil;
			if(w is Coroutine c) return c.done;
			if(w is WWW www) return www.isDone;
			return Time.frameCount > yieldFrame;
		}

		internal static void Tick() {
			foreach(Coroutine c in running.ToArray())
				if(!c.done && c.Ready()) c.Step();
		}
	}

}
