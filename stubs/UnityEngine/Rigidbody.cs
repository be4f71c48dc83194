// Stand-in for Unity's Rigidbody: a velocity that moves the body and dies down (see Physics.Simulate).
namespace UnityEngine
{
	public enum ForceMode
	{
		Force,
		Acceleration,
		Impulse,
		VelocityChange
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		// Damping per second; it also stands in for the floor's friction, so it is not 0 by default.
		public float drag = 5f;

		Vector3 m_Velocity;
		// where the body last touched no solid, to push it back out the side it came in
		[System.NonSerialized] internal Vector3 m_LastPosition;

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Impulse: m_Velocity += force / m; break;
				case ForceMode.VelocityChange: m_Velocity += force; break;
				// Continuous modes: as if held for one physics step.
				case ForceMode.Force: m_Velocity += force / m * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: m_Velocity += force * Time.fixedDeltaTime; break;
			}
		}

		// One physics step: move, then damp.
		internal void Integrate(float dt)
		{
			if (m_Velocity.sqrMagnitude == 0f) return;
			// no gravity here: the bodies keep to the ground they stand on
			m_Velocity.y = 0f;
			transform.position = transform.position + m_Velocity * dt;
			m_Velocity *= Mathf.Max(0f, 1f - drag * dt);
			if (m_Velocity.sqrMagnitude < 1e-6f) m_Velocity = Vector3.zero;
		}
	}
}
