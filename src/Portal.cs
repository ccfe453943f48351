/*
 * Sends an entering rigidbody to the linked portal's exit point, facing the exit's forward.
 */
using UnityEngine;

public class Portal : MonoBehaviour {

	public Transform ExitLocation;
	public Portal ExitPortal;
	public float GravityDecrease = 0.9f;

	private void OnTriggerEnter(Collider other)
	{
		if (!ExitPortal)
			return;
		if (!other.attachedRigidbody)
			return;

		other.attachedRigidbody.velocity *= GravityDecrease;
		// Speed is first scaled by GravityDecrease, then pointed along the exit's forward; e.g. 20
		// becomes 18.
		other.attachedRigidbody.velocity = ExitPortal.ExitLocation.forward * other.attachedRigidbody.velocity.magnitude;
		other.attachedRigidbody.position = ExitPortal.ExitLocation.position;
		other.attachedRigidbody.rotation = ExitPortal.ExitLocation.rotation;
	}
}
