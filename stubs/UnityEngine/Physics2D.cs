// Stand-in for the engine's (Unity's) 2D trigger colliders: boxes and circles in world space, with
// OnTriggerEnter2D sent to both sides once, when an overlap begins.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		internal Vector2 center { get { return transform.TransformPoint(offset); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		// A rotated box is taken by its bounding box.
		internal Vector2 half
		{
			get {
				var s = transform.lossy;
				float hx = Math.Abs(size.x * s.x) / 2, hy = Math.Abs(size.y * s.y) / 2;
				double a = transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
				float c = (float)Math.Abs(Math.Cos(a)), n = (float)Math.Abs(Math.Sin(a));
				return new Vector2(c * hx + n * hy, n * hx + c * hy);
			}
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal float world_radius { get { var s = transform.lossy; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
	}

	internal static class Physics2D
	{
		internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		static Transform root(Transform t) { while (t.parent != null) t = t.parent; return t; }

		static bool overlap(Collider2D a, Collider2D b)
		{
			if (a is CircleCollider2D && b is BoxCollider2D) return overlap(b, a);
			Vector2 ca = a.center, cb = b.center;
			if (a is BoxCollider2D box) {
				var h = box.half;
				if (b is BoxCollider2D other) {
					var g = other.half;
					return Math.Abs(ca.x - cb.x) <= h.x + g.x && Math.Abs(ca.y - cb.y) <= h.y + g.y;
				}
				var near = new Vector2(Math.Clamp(cb.x, ca.x - h.x, ca.x + h.x), Math.Clamp(cb.y, ca.y - h.y, ca.y + h.y));
				return Vector2.Distance(near, cb) <= ((CircleCollider2D)b).world_radius;
			}
			return Vector2.Distance(ca, cb) <= ((CircleCollider2D)a).world_radius + ((CircleCollider2D)b).world_radius;
		}

		internal static void step()
		{
			var live = Engine.all_objects().Where(g => g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
			var now = new HashSet<(Collider2D, Collider2D)>();
			// Every overlapping pair of enabled colliders is reported, with no Rigidbody2D,
			// trigger or layer check, unlike Unity, which needs a Rigidbody2D on one side.
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
					if (root(live[i].transform) != root(live[j].transform) && overlap(live[i], live[j]))
						now.Add((live[i], live[j]));
			var begun = now.Where(p => !touching.Contains(p)).ToList();
			touching.Clear();
			touching.UnionWith(now);
			foreach (var (a, b) in begun) {
				send(a, b);
				send(b, a);
			}
		}

		static void send(Collider2D to, Collider2D other)
		{
			if (!to.isActiveAndEnabled || !other.isActiveAndEnabled) return;
			foreach (var c in to.gameObject.components.ToArray())
				if (c is MonoBehaviour b && b.enabled) {
					// As in the engine, a script made this frame has its Start before its first trigger.
					if (!b.started) { b.started = true; b.send("Start"); }
					b.send("OnTriggerEnter2D", other);
				}
		}
	}
}
