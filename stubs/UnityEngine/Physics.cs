// Stand-in for the game engine: plain physics types without simulation. Contacts are the host's
// part: it sends OnTriggerEnter, OnTriggerExit and OnCollisionEnter with SendMessage.
namespace UnityEngine
{
	public enum ForceMode { VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;

		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

		// A velocity change is added as it is, whatever the mass.
		public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
		public void MovePosition(Vector3 position) => this.position = position;
		public void MoveRotation(Quaternion rotation) => this.rotation = rotation;
	}

	public class Collider : Component
	{
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
	}

	public class Collision
	{
		public readonly Collider collider;
		public Collision(Collider collider) { this.collider = collider; }
	}

	public class FixedJoint : Component
	{
		public Rigidbody connectedBody;
		public float breakTorque = float.PositiveInfinity;
	}

	public class WheelCollider : Collider
	{
		// rpm is set by the host, as the wheels would turn.
		public float steerAngle, motorTorque, rpm;

		public void GetWorldPose(out Vector3 pos, out Quaternion quat)
		{
			pos = transform.position;
			quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
		}
	}

	public static class Physics
	{
		// The stand-in holds no collider shapes, so a ray meets nothing.
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => false;
	}
}
