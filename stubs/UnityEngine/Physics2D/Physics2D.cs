// Stands in for UnityEngine.Physics2D: each fixed step moves bodies, compares collider bounds, pushes overlapping
// solid colliders apart and sends the OnTrigger*2D / OnCollision*2D messages (but for the ignored pairs and the pairs of
// layers that the layer collision matrix ignores); casts test the same bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct ContactFilter2D
	{
		public bool useLayerMask;
		public LayerMask layerMask;
		public bool useTriggers;

		public ContactFilter2D NoFilter()
		{
			useLayerMask = false;
			useTriggers = true;
			return this;
		}

		public void SetLayerMask(LayerMask mask)
		{
			layerMask = mask;
			useLayerMask = true;
		}

		internal bool Accepts(Collider2D c)
		{
			if (c.isTrigger && !useTriggers)
				return false;
			return !useLayerMask || (layerMask.value & (1 << c.gameObject.layer)) != 0;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		internal float distance;
	}

	public static class Physics2D
	{
		static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
		static Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();
		// The layer collision matrix: for each layer, the mask of the layers it ignores.
		static readonly int[] ignoredLayers = new int[32];

		internal static void ResetState()
		{
			ignored.Clear();
			Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
			contacts = new Dictionary<(Collider2D, Collider2D), bool>();
		}

		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
		{
			IgnoreCollision(collider1, collider2, true);
		}

		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
		{
			if (ignore)
			{
				ignored.Add((collider1, collider2));
				ignored.Add((collider2, collider1));
			}
			else
			{
				ignored.Remove((collider1, collider2));
				ignored.Remove((collider2, collider1));
			}
		}

		// Unity drops a collider's ignored pairs when the collider is disabled or deactivated.
		internal static void ForgetIgnores(Collider2D collider)
		{
			ignored.RemoveWhere(pair => pair.Item1 == (object)collider || pair.Item2 == (object)collider);
		}

		public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2)
		{
			return ignored.Contains((collider1, collider2));
		}

		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			IgnoreLayerCollision(layer1, layer2, true);
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (ignore)
			{
				ignoredLayers[layer1] |= 1 << layer2;
				ignoredLayers[layer2] |= 1 << layer1;
			}
			else
			{
				ignoredLayers[layer1] &= ~(1 << layer2);
				ignoredLayers[layer2] &= ~(1 << layer1);
			}
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2)
		{
			return (ignoredLayers[layer1] & (1 << layer2)) != 0;
		}

		internal static bool Overlap(Bounds a, Bounds b)
		{
			return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;
		}

		static List<Collider2D> LiveColliders()
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (Object o in Engine.FindObjects(typeof(Collider2D), false))
			{
				Collider2D c = (Collider2D)o;
				if (c.Live)
					list.Add(c);
			}
			return list;
		}

		// One fixed step: move the bodies, then send the contact messages.
		internal static void Step()
		{
			foreach (Object o in Engine.FindObjects(typeof(Rigidbody2D), false))
				((Rigidbody2D)o).Step(Time.fixedDeltaTime);

			List<Collider2D> colliders = LiveColliders();
			Dictionary<(Collider2D, Collider2D), bool> now = new Dictionary<(Collider2D, Collider2D), bool>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i];
					Collider2D b = colliders[j];
					Rigidbody2D ra = a.attachedRigidbody;
					Rigidbody2D rb = b.attachedRigidbody;
					if ((ra == null && rb == null) || (ra != null && ra == rb) || ignored.Contains((a, b))
						|| GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer))
						continue;
					// Overlap is tested on the bounds boxes only, so rotated boxes and circles
					// meet here where Unity's exact shapes may not.
					if (Overlap(a.bounds, b.bounds))
						now[(a, b)] = a.isTrigger || b.isTrigger;
				}

			foreach (KeyValuePair<(Collider2D, Collider2D), bool> pair in now)
				if (!pair.Value)
					Separate(pair.Key.Item1, pair.Key.Item2);

			Dictionary<(Collider2D, Collider2D), bool> before = contacts;
			contacts = now;
			foreach (KeyValuePair<(Collider2D, Collider2D), bool> pair in now)
			{
				bool was = before.ContainsKey(pair.Key);
				string message = pair.Value ? (was ? "OnTriggerStay2D" : "OnTriggerEnter2D") : (was ? "OnCollisionStay2D" : "OnCollisionEnter2D");
				Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, message);
			}
			foreach (KeyValuePair<(Collider2D, Collider2D), bool> pair in before)
				if (!now.ContainsKey(pair.Key))
					Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, pair.Value ? "OnTriggerExit2D" : "OnCollisionExit2D");
		}

		// The plainest collision response: two solid colliders that overlap are pushed apart along the contact normal
		// (shared by inverse mass; a collider without a body does not move), and their approach along it is made
		// perfectly inelastic, so a moving body pushes the other along.
		static void Separate(Collider2D a, Collider2D b)
		{
			Rigidbody2D ra = a.attachedRigidbody;
			Rigidbody2D rb = b.attachedRigidbody;
			float wa = ra == null ? 0f : 1f / (ra.mass > 0f ? ra.mass : 1f);
			float wb = rb == null ? 0f : 1f / (rb.mass > 0f ? rb.mass : 1f);
			if (wa + wb == 0f)
				return;
			Bounds ba = a.bounds;
			Bounds bb = b.bounds;
			float depth = Math.Min(Math.Min(ba.max.x, bb.max.x) - Math.Max(ba.min.x, bb.min.x), Math.Min(ba.max.y, bb.max.y) - Math.Max(ba.min.y, bb.min.y));
			Vector2 normal = Contact(a, b).normal;
			Vector2 va = ra == null ? Vector2.zero : ra.velocity;
			Vector2 vb = rb == null ? Vector2.zero : rb.velocity;
			float approach = (va.x - vb.x) * normal.x + (va.y - vb.y) * normal.y;
			float impulse = approach < 0f ? -approach / (wa + wb) : 0f;
			if (ra != null)
			{
				ra.transform.position += (Vector3)(normal * (depth * wa / (wa + wb)));
				ra.velocity = va + normal * (impulse * wa);
			}
			if (rb != null)
			{
				rb.transform.position -= (Vector3)(normal * (depth * wb / (wa + wb)));
				rb.velocity = vb - normal * (impulse * wb);
			}
		}

		static void Notify(Collider2D a, Collider2D b, bool trigger, string message)
		{
			Send(a, b, trigger, message);
			Send(b, a, trigger, message);
		}

		// Sends message to the behaviours of self's object (and of its rigidbody's object), about other.
		static void Send(Collider2D self, Collider2D other, bool trigger, string message)
		{
			if (!self || !self.gameObject.activeInHierarchy)
				return;
			object arg = other;
			if (!trigger)
				arg = new Collision2D { collider = other, otherCollider = self, contact = Contact(self, other) };
			List<GameObject> targets = new List<GameObject> { self.gameObject };
			Rigidbody2D body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject)
				targets.Add(body.gameObject);
			foreach (GameObject go in targets)
				foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
					if (mb.awoken && !mb.destroyed && go.activeInHierarchy)
						Messages.Send(mb, message, arg);
		}

		// The contact point and the normal pointing from other toward self, along the axis of least overlap.
		static ContactPoint2D Contact(Collider2D self, Collider2D other)
		{
			Bounds a = self.bounds;
			Bounds b = other.bounds;
			float overlapX = Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x);
			float overlapY = Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y);
			Vector2 normal;
			if (overlapX < overlapY)
				normal = new Vector2(a.center.x >= b.center.x ? 1f : -1f, 0f);
			else
				normal = new Vector2(0f, a.center.y >= b.center.y ? 1f : -1f);
			Vector2 point = new Vector2((Math.Max(a.min.x, b.min.x) + Math.Min(a.max.x, b.max.x)) / 2f, (Math.Max(a.min.y, b.min.y) + Math.Min(a.max.y, b.max.y)) / 2f);
			return new ContactPoint2D { point = point, normal = normal };
		}

		public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, List<RaycastHit2D> results, float distance)
		{
			return Cast(origin, 0f, direction, contactFilter, results, distance);
		}

		public static int CircleCast(Vector2 origin, float radius, Vector2 direction, ContactFilter2D contactFilter, List<RaycastHit2D> results)
		{
			return Cast(origin, radius, direction, contactFilter, results, float.PositiveInfinity);
		}

		// Sweeps a square of half-size radius from origin along direction against each collider's bounds.
		static int Cast(Vector2 origin, float radius, Vector2 direction, ContactFilter2D filter, List<RaycastHit2D> results, float distance)
		{
			results.Clear();
			Vector2 dir = direction.sqrMagnitude > 0f ? direction.normalized : Vector2.zero;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in LiveColliders())
			{
				if (!filter.Accepts(c))
					continue;
				Bounds b = c.bounds;
				float minX = b.min.x - radius, maxX = b.max.x + radius, minY = b.min.y - radius, maxY = b.max.y + radius;
				float t0 = 0f, t1 = dir == Vector2.zero ? 0f : distance;
				if (!Slab(origin.x, dir.x, minX, maxX, ref t0, ref t1) || !Slab(origin.y, dir.y, minY, maxY, ref t0, ref t1))
					continue;
				hits.Add(new RaycastHit2D { collider = c, distance = t0 });
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			results.AddRange(hits);
			return results.Count;
		}

		static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
		{
			if (d == 0f)
				return o >= min && o <= max;
			float a = (min - o) / d;
			float b = (max - o) / d;
			if (a > b)
			{
				float s = a;
				a = b;
				b = s;
			}
			t0 = Math.Max(t0, a);
			t1 = Math.Min(t1, b);
			return t0 <= t1;
		}
	}
}
