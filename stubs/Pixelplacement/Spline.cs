// Stands in for Pixelplacement's Spline and SplineAnchor: a path through the anchors (child objects that carry
// a SplineAnchor), followed in straight lines from anchor to anchor; a percentage is a share of its length.
using UnityEngine;

namespace Pixelplacement
{
	public class Spline : MonoBehaviour
	{
		public SplineAnchor[] Anchors
		{
			get { return GetComponentsInChildren<SplineAnchor>(); }
		}

		public float Length { get; private set; }

		public float CalculateLength()
		{
			SplineAnchor[] anchors = Anchors;
			float length = 0f;
			for (int i = 1; i < anchors.Length; i++)
				length += Vector3.Distance(anchors[i - 1].transform.position, anchors[i].transform.position);
			Length = length;
			return length;
		}

		public Vector3 GetPosition(float percentage)
		{
			SplineAnchor[] anchors = Anchors;
			int i = Segment(anchors, percentage, out float along);
			if (i < 0)
				return anchors.Length > 0 ? anchors[0].transform.position : transform.position;
			return Vector3.Lerp(anchors[i].transform.position, anchors[i + 1].transform.position, along);
		}

		public Vector3 GetDirection(float percentage, bool normalized = true)
		{
			SplineAnchor[] anchors = Anchors;
			int i = Segment(anchors, percentage, out _);
			if (i < 0)
				return Vector3.zero;
			Vector3 direction = anchors[i + 1].transform.position - anchors[i].transform.position;
			return normalized ? direction.normalized : direction;
		}

		// The segment (from anchor i to i + 1) that holds the percentage, and how far along it the point lies.
		static int Segment(SplineAnchor[] anchors, float percentage, out float along)
		{
			along = 0f;
			if (anchors.Length < 2)
				return -1;
			float total = 0f;
			for (int i = 1; i < anchors.Length; i++)
				total += Vector3.Distance(anchors[i - 1].transform.position, anchors[i].transform.position);
			float distance = Mathf.Clamp01(percentage) * total;
			for (int i = 1; i < anchors.Length; i++)
			{
				float segment = Vector3.Distance(anchors[i - 1].transform.position, anchors[i].transform.position);
				if (distance <= segment || i == anchors.Length - 1)
				{
					along = segment > 0f ? Mathf.Clamp01(distance / segment) : 1f;
					return i - 1;
				}
				distance -= segment;
			}
			return -1;
		}
	}

	public class SplineAnchor : MonoBehaviour
	{
	}
}
