// Stand-in for the DOTween plug-in (DG.Tweening): transform tweens over game time, run by the frame
// loop, with the chained settings and callbacks the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening {
	public delegate void TweenCallback();

	public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

	public class Tweener {
		internal Transform target;
		internal Func<Vector3> get;
		internal Action<Vector3> set;
		internal Vector3 end, start, mask;
		internal float duration, elapsed, delay;
		internal int loops = 1, loopsDone;
		internal bool relative, begun, killed;
		internal TweenCallback onComplete, onStepComplete;

		public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
		public Tweener OnStepComplete(TweenCallback action) { onStepComplete = action; return this; }
		public Tweener SetLoops(int loops) { this.loops = loops; return this; }
		public Tweener SetDelay(float delay) { this.delay = delay; return this; }
		public Tweener SetRelative(bool isRelative = true) { relative = isRelative; return this; }

		void apply(float t) {
			Vector3 now = get();
			Vector3 to = relative ? start + end : end;
			// Values move linearly here, unlike DOTween, whose default ease is OutQuad.
			Vector3 v = Vector3.Lerp(start, to, t);
			set(new Vector3(mask.x > 0 ? v.x : now.x, mask.y > 0 ? v.y : now.y, mask.z > 0 ? v.z : now.z));
		}

		internal void update(float dt) {
			if (target == null) {
				killed = true;
				return;
			}
			if (delay > 0) {
				delay -= dt;
				if (delay > 0) return;
				dt = -delay;
			}
			if (!begun) {
				begun = true;
				start = get();
			}
			elapsed += dt;
			if (elapsed < duration) {
				apply(elapsed / duration);
				return;
			}
			apply(1);
			loopsDone++;
			onStepComplete?.Invoke();
			if (loops < 0 || loopsDone < loops) {
				elapsed = 0;
				set(start);
				return;
			}
			complete();
		}

		internal void complete() {
			if (killed) return;
			apply(1);
			killed = true;
			onComplete?.Invoke();
		}
	}

	public static class DOTween {
		static readonly List<Tweener> tweens = new List<Tweener>();

		static DOTween() { Engine.frameHooks.Add(() => update(Time.deltaTime)); }

		static void update(float dt) {
			foreach (Tweener t in tweens.ToArray())
				if (!t.killed) t.update(dt);
			tweens.RemoveAll(t => t.killed);
		}

		internal static Tweener add(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 end, Vector3 mask, float duration) {
			Tweener t = new Tweener { target = target, get = get, set = set, end = end, mask = mask, duration = duration };
			tweens.Add(t);
			return t;
		}

		// Kills the target's tweens; with complete, each lands on its end value and calls OnComplete.
		public static int Kill(object target, bool complete = false) {
			Tweener[] found = tweens.Where(t => !t.killed && ReferenceEquals(t.target, target)).ToArray();
			foreach (Tweener t in found) {
				if (complete) t.complete();
				t.killed = true;
			}
			return found.Length;
		}
	}

	public static class ShortcutExtensions {
		static Tweener position(Transform t, Vector3 end, Vector3 mask, float duration) {
			return DOTween.add(t, () => t.localPosition, v => t.localPosition = v, end, mask, duration);
		}

		/// <summary>
		/// snapping is ignored in this stub; in DOTween it rounds the values to whole numbers.
		/// </summary>
		public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) { return position(t, new Vector3(endValue, 0, 0), new Vector3(1, 0, 0), duration); }
		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) { return position(t, new Vector3(0, endValue, 0), new Vector3(0, 1, 0), duration); }

		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) {
			return DOTween.add(t, () => t.position, v => t.position = v, endValue, Vector3.one, duration);
		}

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) {
			return DOTween.add(t, () => t.localScale, v => t.localScale = v, endValue, Vector3.one, duration);
		}

		public static Tweener DOScaleZ(this Transform t, float endValue, float duration) {
			return DOTween.add(t, () => t.localScale, v => t.localScale = v, new Vector3(0, 0, endValue), new Vector3(0, 0, 1), duration);
		}

		public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) {
			Tweener tw = DOTween.add(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, Vector3.one, duration);
			// Both add modes here add to the local Euler angles, while DOTween applies
			// WorldAxisAdd in world axes. Fast lerps the raw angles instead of taking the shortest
			// way, so going from 350 to 10 turns through 340 degrees.
			tw.relative = mode == RotateMode.LocalAxisAdd || mode == RotateMode.WorldAxisAdd;
			return tw;
		}

		public static int DOKill(this Transform t, bool complete = false) { return DOTween.Kill(t, complete); }
	}
}
