/*
 * Returns objects that hit this trigger. Layer 8 objects are destroyed after two seconds. Cars go
 * one unit above their spawn point, anything else to (0, 2, 0), and all have their motion zeroed.
 */
using UnityEngine;

public class Resetter : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer != 8) {
			// Colliders on other layers are expected to have an attached Rigidbody.
			Car car = other.attachedRigidbody.GetComponent<Car>();
			if (car) {
				other.transform.root.position = car.SpawnPointLocation + new Vector3(0f, 1f, 0f);
				other.transform.root.rotation = car.SpawnPointRotation;
			} else {
				other.transform.root.position = new Vector3(0f, 2f, 0f);
				// A half turn about the y axis.
				other.transform.root.rotation = new Quaternion(0f, 1f, 0f, 0f);
			}
		
			other.attachedRigidbody.velocity = Vector3.zero;
			other.attachedRigidbody.angularVelocity = Vector3.zero;
		} else {
			Destroy(other.gameObject, 2);
		}
	}
}
