// Stand-in for the Unity engine (UnityEngine 4.x API): 2D physics (Collider2D, BoxCollider2D, Physics2D, RaycastHit2D, Rigidbody2D).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		public virtual Bounds bounds
		{
			// A plain Collider2D has a zero-size box at its transform, so it contains only a point
			// exactly at its position; Unity works out real bounds from the collider's shape.
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		public bool OverlapPoint(Vector2 point)
		{
			Bounds b = bounds;
			return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
		}

		internal bool EngineLive
		{
			get { return this && enabled && gameObject && gameObject.activeInHierarchy; }
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
		public Vector2 offset;

		/// <summary>
		/// Rotation is ignored: the box stays axis-aligned and only position and lossy scale shape
		/// it, while Unity turns a BoxCollider2D with its transform.
		/// </summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 p = transform.position;
				Vector3 s = transform.lossyScale;
				Vector3 c = new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, p.z);
				return new Bounds(c, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0f));
			}
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;

		public static implicit operator bool(RaycastHit2D hit)
		{
			return hit.collider != null;
		}
	}

	public static class Physics2D
	{
		// Overlap counts only with positive area: each side of the intersection longer than this.
		internal const float Epsilon = 1e-4f;

		// Layer 2 is "Ignore Raycast".
		static bool Usable(Collider2D c) { return c.EngineLive && c.gameObject.layer != 2; }

		// Nearer z wins; on a tie the later-created collider (Engine.All is in creation order).
		static bool Better(Collider2D c, Collider2D best)
		{
			return best == null || c.transform.position.z <= best.transform.position.z;
		}

		public static Collider2D OverlapPoint(Vector2 point)
		{
			Collider2D best = null;
			foreach (Collider2D c in Engine.All<Collider2D>())
			{
				if (Usable(c) && c.OverlapPoint(point) && Better(c, best))
					best = c;
			}
			return best;
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			RaycastHit2D hit = new RaycastHit2D();
			float len = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
			float dx = len > 0f ? direction.x / len : 0f;
			float dy = len > 0f ? direction.y / len : 0f;
			float bestT = float.PositiveInfinity;
			foreach (Collider2D c in Engine.All<Collider2D>())
			{
				if (!Usable(c)) continue;
				float t;
				if (c.OverlapPoint(origin)) t = 0f;
				else if (len == 0f || !Slab(c.bounds, origin, dx, dy, out t)) continue;
				if (t < bestT || (t == bestT && Better(c, hit.collider)))
				{
					bestT = t;
					hit.collider = c;
				}
			}
			return hit;
		}

		static bool Slab(Bounds b, Vector2 o, float dx, float dy, out float t)
		{
			float tmin = 0f, tmax = float.PositiveInfinity;
			t = 0f;
			if (!Axis(o.x, dx, b.min.x, b.max.x, ref tmin, ref tmax)) return false;
			if (!Axis(o.y, dy, b.min.y, b.max.y, ref tmin, ref tmax)) return false;
			t = tmin;
			return true;
		}

		static bool Axis(float o, float d, float lo, float hi, ref float tmin, ref float tmax)
		{
			if (d == 0f) return o >= lo && o <= hi;
			float t1 = (lo - o) / d, t2 = (hi - o) / d;
			if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
			if (t1 > tmin) tmin = t1;
			if (t2 < tmax) tmax = t2;
			return tmin <= tmax;
		}

		internal static bool Overlaps(Bounds a, Bounds b)
		{
			float w = Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x);
			float h = Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y);
			return w > Epsilon && h > Epsilon;
		}

		sealed class PairComparer : IEqualityComparer<KeyValuePair<Collider2D, Collider2D>>
		{
			public bool Equals(KeyValuePair<Collider2D, Collider2D> x, KeyValuePair<Collider2D, Collider2D> y)
			{
				return ReferenceEquals(x.Key, y.Key) && ReferenceEquals(x.Value, y.Value);
			}

			public int GetHashCode(KeyValuePair<Collider2D, Collider2D> p)
			{
				return RuntimeHelpers.GetHashCode(p.Key) * 31 + RuntimeHelpers.GetHashCode(p.Value);
			}
		}

		static List<KeyValuePair<Collider2D, Collider2D>> touching = new List<KeyValuePair<Collider2D, Collider2D>>();

		// Forgets the pairs that touch (for Engine.Reset).
		internal static void EngineReset()
		{
			touching.Clear();
		}

		/// <summary>
		/// A pair needs only one trigger and no Rigidbody2D, and only enter and exit are sent;
		/// Unity needs a Rigidbody2D on one side and also sends OnTriggerStay2D each step.
		/// </summary>
		internal static void EngineTriggerStep()
		{
			var live = new List<Collider2D>();
			var boxes = new List<Bounds>();
			foreach (Collider2D c in Engine.All<Collider2D>())
			{
				if (!c.EngineLive) continue;
				live.Add(c);
				boxes.Add(c.bounds);
			}

			var now = new List<KeyValuePair<Collider2D, Collider2D>>();
			var nowSet = new HashSet<KeyValuePair<Collider2D, Collider2D>>(new PairComparer());
			// the boxes' sides as floats, so the pair test below stays cheap on a board of many triggers
			float[] r = new float[live.Count * 4];
			for (int k = 0; k < live.Count; k++) { Bounds bk = boxes[k]; r[4 * k] = bk.min.x; r[4 * k + 1] = bk.max.x; r[4 * k + 2] = bk.min.y; r[4 * k + 3] = bk.max.y; }
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider2D a = live[i], b = live[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (Math.Min(r[4 * i + 1], r[4 * j + 1]) - Math.Max(r[4 * i], r[4 * j]) <= Epsilon
						|| Math.Min(r[4 * i + 3], r[4 * j + 3]) - Math.Max(r[4 * i + 2], r[4 * j + 2]) <= Epsilon) continue;
					if (ReferenceEquals(a.gameObject, b.gameObject)) continue;
					var p = new KeyValuePair<Collider2D, Collider2D>(a, b);
					now.Add(p);
					nowSet.Add(p);
				}
			}

			var before = new HashSet<KeyValuePair<Collider2D, Collider2D>>(touching, new PairComparer());
			var old = touching;
			touching = now;
			foreach (var p in old)
			{
				if (!nowSet.Contains(p)) Send(p, "OnTriggerExit2D");
			}
			foreach (var p in now)
			{
				if (!before.Contains(p)) Send(p, "OnTriggerEnter2D");
			}
		}

		static void Send(KeyValuePair<Collider2D, Collider2D> p, string message)
		{
			GameObject ga = p.Key.gameObject, gb = p.Value.gameObject;
			if (ga) ga.SendMessage(message, p.Value, SendMessageOptions.DontRequireReceiver);
			if (gb) gb.SendMessage(message, p.Key, SendMessageOptions.DontRequireReceiver);
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f;
		public bool isKinematic;
		public bool fixedAngle;

		const float Step = 1f / 60f;

		// A force over one step, on a mass of 1.
		public void AddForce(Vector2 force)
		{
			velocity = new Vector2(velocity.x + force.x * Step, velocity.y + force.y * Step);
		}

		bool Under(Transform t)
		{
			for (; t != null; t = t.parent)
				if (ReferenceEquals(t, transform)) return true;
			return false;
		}

		/// <summary>
		/// Only landing on things is handled: the body is lifted onto solid colliders below it and
		/// no collision message is sent, unlike Unity, which resolves contacts in every direction
		/// and sends OnCollisionEnter2D and the rest.
		/// </summary>
		internal override void EngineFixedStep()
		{
			if (isKinematic) return;
			velocity = new Vector2(velocity.x, velocity.y - 9.81f * gravityScale * Step);
			Vector3 p = transform.position;
			p.x += velocity.x * Step;
			p.y += velocity.y * Step;
			transform.position = p;

			Collider2D own = null;
			foreach (Collider2D c in gameObject.GetComponents<Collider2D>())
			{
				if (c.EngineLive && !c.isTrigger) { own = c; break; }
			}
			if (own == null) return;

			foreach (Collider2D other in Engine.All<Collider2D>())
			{
				if (other.isTrigger || !other.EngineLive || ReferenceEquals(other.gameObject, gameObject)) continue;
				if (Under(other.transform)) continue;
				Bounds mine = own.bounds, theirs = other.bounds;
				if (!Physics2D.Overlaps(mine, theirs) || mine.center.y < theirs.center.y) continue;
				p = transform.position;
				p.y += theirs.max.y - mine.min.y;
				transform.position = p;
				if (velocity.y < 0f) velocity = new Vector2(velocity.x, 0f);
			}
		}
	}
}
