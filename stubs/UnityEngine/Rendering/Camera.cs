// Stands in for UnityEngine.Camera: an orthographic 2D camera; the viewport maths use its position and orthographicSize.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;

		// The enabled camera tagged "MainCamera" among the active objects.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.isActiveAndEnabled)
						return cam;
				}
				return null;
			}
		}

		float Aspect()
		{
			Resolution r = Screen.currentResolution;
			return r.height > 0 ? (float)r.width / r.height : 1f;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			float h = 2f * orthographicSize;
			return new Vector3((position.x - p.x) / (h * Aspect()) + 0.5f, (position.y - p.y) / h + 0.5f, position.z - p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			float h = 2f * orthographicSize;
			return new Vector3(p.x + (position.x - 0.5f) * h * Aspect(), p.y + (position.y - 0.5f) * h, p.z + position.z);
		}
	}
}
