// Stands in for the A* Pathfinding Project's AIPath and AIDestinationSetter: the agent moves its transform in a
// straight line toward its destination at maxSpeed each frame while canMove, and reports reaching it.
using UnityEngine;

namespace Pathfinding
{
	public class AIPath : MonoBehaviour
	{
		// How near (in the x-y plane) counts as arrived.
		const float EndReachedDistance = 0.2f;

		public bool canMove = true;
		public bool canSearch = true;
		public float maxSpeed = 1f;

		bool hasPath;
		Vector3 pathEnd;

		public Vector3 destination { get; set; } = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
		public Vector3 desiredVelocity { get; private set; }

		public bool reachedDestination
		{
			get { return !float.IsPositiveInfinity(destination.x) && Near(destination); }
		}

		public bool reachedEndOfPath
		{
			get { return hasPath && Near(pathEnd); }
		}

		// Only a cleared path (null) is ever handed over; the agent then stands until it searches again.
		public void SetPath(Path path)
		{
			hasPath = false;
			desiredVelocity = Vector3.zero;
		}

		void Update()
		{
			if (canSearch && !float.IsPositiveInfinity(destination.x))
			{
				pathEnd = destination;
				hasPath = true;
			}
			desiredVelocity = Vector3.zero;
			if (!canMove || !hasPath || Near(pathEnd))
				return;
			Vector3 position = transform.position;
			Vector2 toEnd = new Vector2(pathEnd.x - position.x, pathEnd.y - position.y);
			float step = maxSpeed * Time.deltaTime;
			desiredVelocity = (Vector3)(toEnd.normalized * maxSpeed);
			Vector2 move = toEnd.magnitude <= step ? toEnd : toEnd.normalized * step;
			transform.position = new Vector3(position.x + move.x, position.y + move.y, position.z);
		}

		bool Near(Vector3 point)
		{
			Vector3 position = transform.position;
			return new Vector2(point.x - position.x, point.y - position.y).magnitude <= EndReachedDistance;
		}
	}

	public class AIDestinationSetter : MonoBehaviour
	{
		public Transform target;

		void Update()
		{
			if (target != null)
			{
				AIPath ai = GetComponent<AIPath>();
				if (ai != null)
					ai.destination = target.position;
			}
		}
	}

	public class Path
	{
	}
}
