// Stand-in for DOTween (DG.Tweening): tweens move a transform over their duration on scaled time,
// advance each frame and call OnComplete at the end; DOKill stops the tweens of a target.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public class Tweener
	{
		internal Transform target;
		internal Vector3 from, to;
		internal bool local;
		internal float duration, elapsed;
		internal TweenCallback on_complete;

		public Tweener OnComplete(TweenCallback action) { on_complete = action; return this; }
	}

	public static class ShortcutExtensions
	{
		static readonly List<Tweener> tweens = new List<Tweener>();

		static ShortcutExtensions()
		{
			Engine.on_frame += advance;
			Engine.on_unload += tweens.Clear;
		}

		static Tweener start(Transform target, Vector3 to, float duration, bool local)
		{
			var t = new Tweener { target = target, from = local ? target.localPosition : target.position, to = to, duration = duration, local = local };
			tweens.Add(t);
			return t;
		}

		static void advance()
		{
			foreach (var t in tweens.ToArray()) {
				if (!tweens.Contains(t)) continue;
				t.elapsed += Time.deltaTime;
				// Progress is linear here, unlike DOTween, whose tweens use an OutQuad ease by
				// default.
				float a = t.duration <= 0 ? 1 : Mathf.Abs(t.elapsed / t.duration);
				if (a > 1) a = 1;
				var p = Vector3.Lerp(t.from, t.to, a);
				if (t.local) t.target.localPosition = p; else t.target.position = p;
				if (a >= 1) {
					tweens.Remove(t);
					t.on_complete?.Invoke();
				}
			}
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return start(target, endValue, duration, false);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			var p = target.localPosition;
			return start(target, new Vector3(p.x, endValue, p.z), duration, true);
		}

		/// <summary>
		/// complete is ignored here, so the tweens are removed without reaching their end or
		/// calling OnComplete; DOTween completes them first when it is true.
		/// </summary>
		public static int DOKill(this Component target, bool complete = false)
		{
			return tweens.RemoveAll(t => t.target == target);
		}
	}
}
