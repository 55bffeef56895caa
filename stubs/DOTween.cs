// Stand-in for the DOTween plugin: the Transform tweens the scripts call, with SetEase, SetDelay
// and OnComplete, advanced once a frame by game time; a tween whose target is destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
	public enum LogBehaviour { Default, Verbose, ErrorsOnly }
	public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InQuint, OutQuint, InExpo, OutExpo, InCirc, OutCirc, OutBack, OutBounce }

	public delegate void TweenCallback();

	public static class DOTween {
		static readonly List<Tween> tweens = new List<Tween>();
		static bool hooked;

		/// <summary>
		/// All three arguments are ignored here, while DOTween's Init applies the recycling,
		/// safe-mode and log-level settings it is given.
		/// </summary>
		public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { Hook(); }

		internal static void Add(Tween t) {
			Hook();
			tweens.Add(t);
		}
		static void Hook() {
			if(hooked) return;
			hooked = true;
			PlayerLoop.afterUpdate += Tick;
		}

		static void Tick() {
			foreach(Tween t in tweens.ToArray())
				if(!t.Advance(Time.deltaTime)) tweens.Remove(t);
		}
	}

	public class Tween {
		internal UnityEngine.Object target;
		internal float duration, delay, elapsed;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;
		internal Action begin;
		internal Action<float> apply;
		bool begun;

		/// <summary>Moves the tween on by dt; false once it has ended.</summary>
		internal bool Advance(float dt) {
			if(target == null) return false;
			if(delay > 0) {
				delay -= dt;
				if(delay > 0) return true;
				dt = -delay;
				delay = 0;
			}
			if(!begun) { begun = true; begin(); }
			elapsed += dt;
			float t = duration <= 0 ? 1f : Mathf.Clamp01(elapsed / duration);
			apply(Evaluate(ease, t));
			if(t < 1f) return true;
			if(onComplete != null) onComplete();
			return false;
		}

		internal static float Evaluate(Ease e, float t) {
			switch(e) {
			case Ease.Linear: return t;
			case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
			case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
			case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
			case Ease.InQuad: return t * t;
			case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - Mathf.Pow(-2 * t + 2, 2) / 2;
			case Ease.InCubic: return t * t * t;
			case Ease.OutCubic: return 1 - Mathf.Pow(1 - t, 3);
			case Ease.InQuint: return t * t * t * t * t;
			case Ease.OutQuint: return 1 - Mathf.Pow(1 - t, 5);
			case Ease.InExpo: return t == 0 ? 0 : Mathf.Pow(2, 10 * t - 10);
			case Ease.OutExpo: return t == 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
			case Ease.InCirc: return 1 - Mathf.Sqrt(1 - t * t);
			case Ease.OutCirc: return Mathf.Sqrt(1 - (t - 1) * (t - 1));
			case Ease.OutBack: {
				const float c1 = 1.70158f, c3 = c1 + 1;
				return 1 + c3 * Mathf.Pow(t - 1, 3) + c1 * Mathf.Pow(t - 1, 2);
			}
			case Ease.OutBounce: {
				const float n = 7.5625f, d = 2.75f;
				if(t < 1 / d) return n * t * t;
				if(t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
				if(t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
				t -= 2.625f / d;
				return n * t * t + 0.984375f;
			}
			default: return 1 - (1 - t) * (1 - t);
			}
		}
	}

	public class Tweener : Tween { }

	public static class TweenSettingsExtensions {
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}

	public static class ShortcutExtensions {
		static Tweener To(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end) {
			Vector3 from = Vector3.zero, to = Vector3.zero;
			Tweener t = new Tweener { target = target, duration = duration };
			t.begin = () => { from = get(); to = end(from); };
			t.apply = k => set(Vector3.LerpUnclamped(from, to, k));
			DOTween.Add(t);
			return t;
		}

		/// <summary>
		/// The snapping argument is ignored by every shortcut in this stub, while DOTween rounds
		/// the tweened values to whole numbers when it is true.
		/// </summary>
		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) {
			return To(t, duration, () => t.position, v => t.position = v, v => endValue);
		}
		public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) {
			return To(t, duration, () => t.position, v => t.position = v, v => new Vector3(endValue, v.y, v.z));
		}
		public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) {
			return To(t, duration, () => t.position, v => t.position = v, v => new Vector3(v.x, endValue, v.z));
		}
		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) {
			return To(t, duration, () => t.localPosition, v => t.localPosition = v, v => new Vector3(v.x, endValue, v.z));
		}
		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) {
			return To(t, duration, () => t.localScale, v => t.localScale = v, v => endValue);
		}
		public static Tweener DOScale(this Transform t, float endValue, float duration) {
			return To(t, duration, () => t.localScale, v => t.localScale = v, v => new Vector3(endValue, endValue, endValue));
		}
		public static Tweener DOScaleX(this Transform t, float endValue, float duration) {
			return To(t, duration, () => t.localScale, v => t.localScale = v, v => new Vector3(endValue, v.y, v.z));
		}
	}
}
