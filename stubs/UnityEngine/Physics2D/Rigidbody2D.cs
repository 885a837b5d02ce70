// Stands in for UnityEngine.Rigidbody2D (and the 3D Rigidbody that a sequencer command moves): no solver; a body
// moves by its velocity each FixedUpdate, slowed by its linear drag (Physics2D pushes overlapping bodies apart).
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
		Vector2 force;

		public Vector2 velocity;
		public float angularVelocity;
		public float mass = 1f;
		public float drag;
		public RigidbodyInterpolation2D interpolation;

		public void Sleep()
		{
			sleeping = true;
		}

		public void WakeUp()
		{
			sleeping = false;
		}

		// A force is applied to the velocity at the next step, as in Unity (a velocity set before then keeps it).
		public void AddForce(Vector2 force)
		{
			sleeping = false;
			this.force += force;
		}

		internal void Step(float dt)
		{
			if (sleeping)
				return;
			velocity += force * (dt / (mass > 0f ? mass : 1f));
			velocity *= 1f / (1f + dt * drag);
			force = Vector2.zero;
			if (velocity.x == 0f && velocity.y == 0f)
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
