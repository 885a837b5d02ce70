// Stands in for UnityEngine.Bounds: an axis-aligned box given by its centre and size.
namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 boxCenter;
		Vector3 boxExtents;

		public Bounds(Vector3 center, Vector3 size)
		{
			boxCenter = center;
			boxExtents = size * 0.5f;
		}

		public Vector3 center { get { return boxCenter; } }
		public Vector3 min { get { return boxCenter - boxExtents; } }
		public Vector3 max { get { return boxCenter + boxExtents; } }
	}
}
