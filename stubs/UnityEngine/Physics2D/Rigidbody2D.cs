// Stands in for UnityEngine.Rigidbody2D (and the 3D Rigidbody that a sequencer command moves): no forces or solver;
// a body moves by its velocity each FixedUpdate.
namespace UnityEngine
{
	public enum RigidbodyInterpolation2D
	{
		None = 0,
		Interpolate = 1
	}

	public sealed class Rigidbody2D : Component
	{
		internal bool sleeping;

		public Vector2 velocity;
		public float angularVelocity;
		public float mass = 1f;
		public RigidbodyInterpolation2D interpolation;

		public void Sleep()
		{
			sleeping = true;
		}

		public void WakeUp()
		{
			sleeping = false;
		}

		public void AddForce(Vector2 force)
		{
			sleeping = false;
			velocity += force * (Time.fixedDeltaTime / (mass > 0f ? mass : 1f));
		}

		internal void Step(float dt)
		{
			if (sleeping || (velocity.x == 0f && velocity.y == 0f))
				return;
			transform.position = transform.position + (Vector3)(velocity * dt);
		}
	}

	public sealed class Rigidbody : Component
	{
		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}

		public void MoveRotation(Quaternion rot)
		{
			transform.rotation = rot;
		}
	}
}
