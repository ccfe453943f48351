/*
 * Welds this object to a rigidbody carrying a Car component it hits, holding at most one
 * FixedJoint at a time.
 */
using UnityEngine;

public class StickyObject : MonoBehaviour {
    FixedJoint joint;
    
    void OnCollisionEnter(Collision other)
    {
        // An existing joint blocks new ones; once Unity destroys a broken joint, this field reads
        // null and sticking can happen again.
        if (joint != null || other.collider.attachedRigidbody == null)
            return;

        Car car = other.collider.attachedRigidbody.GetComponent<Car>();

        if (car)
        {
            joint = gameObject.AddComponent<FixedJoint>();
            joint.connectedBody = other.collider.attachedRigidbody;
            joint.breakTorque = 100;
        }
    }
}
