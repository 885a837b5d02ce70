// Stands in for UnityEngine.Collider2D and its shapes (a circle counts as its bounding box), Collision2D and ContactPoint2D.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		internal virtual Vector2 LocalSize { get { return Vector2.zero; } }

		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 p = transform.position;
				Vector2 size = LocalSize;
				Vector3 center = new Vector3(p.x, p.y, 0f);
				// Centred on the transform position and ignoring rotation in this stub, unlike
				// Unity, whose bounds enclose the rotated shape.
				return new Bounds(center, new Vector3(System.Math.Abs(size.x * s.x), System.Math.Abs(size.y * s.y), 0f));
			}
		}

		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
					if (body != null)
						return body;
				}
				return null;
			}
		}

		internal bool Live
		{
			get { return !destroyed && enabledFlag && gameObject.activeInHierarchy; }
		}

		public bool IsTouching(Collider2D collider)
		{
			return Live && collider != null && collider.Live && Physics2D.Overlap(bounds, collider.bounds);
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override Vector2 LocalSize { get { return size; } }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override Vector2 LocalSize
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float k = System.Math.Max(System.Math.Abs(s.x), System.Math.Abs(s.y));
				float ax = s.x == 0f ? 0f : k / System.Math.Abs(s.x);
				float ay = s.y == 0f ? 0f : k / System.Math.Abs(s.y);
				return new Vector2(2f * radius * ax, 2f * radius * ay);
			}
		}
	}

	public struct ContactPoint2D
	{
		internal Vector2 point;
		public Vector2 normal;
	}

	public class Collision2D
	{
		internal ContactPoint2D contact;

		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
		public GameObject gameObject { get { return collider.attachedRigidbody != null ? collider.attachedRigidbody.gameObject : collider.gameObject; } }
		public Transform transform { get { return gameObject.transform; } }

		public ContactPoint2D GetContact(int index)
		{
			// The index is ignored in this stub, which holds a single contact; Unity returns the
			// contact at that index.
			return contact;
		}
	}
}
