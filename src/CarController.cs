/*
 * Drives wheel colliders from a Rewired player's two axes. Update scales the input into torque and
 * steer angle, and FixedUpdate applies them to each axle flagged for steering or motor.
 * FixedUpdate then moves each wheel's visual child to the collider pose. The player comes from the
 * Car component on the same object.
 */
using UnityEngine;
using Rewired;

/// <summary>
/// Serializable so axles can be set up in the Inspector; the motor and steering flags pick which
/// values FixedUpdate writes to both wheels.
/// </summary>
[System.Serializable]
public class AxleInfo
{
	public WheelCollider leftWheel;
	public WheelCollider rightWheel;
	public bool motor;
	public bool steering;
}

public class CarController : MonoBehaviour
{
	public AxleInfo[] axleInfos;
	public float maxMotorTorque;
	public float maxSteeringAngle;

	private float motor;
	private float steering;
	private Car m_car;
	private Car car
	{
		get
		{
			return m_car ?? (m_car = GetComponent<Car>());
		}
	}

	public void Update()
	{
		//rewired input
		motor = maxMotorTorque * car.player.GetAxis("Move Vertical");
		steering = maxSteeringAngle * car.player.GetAxis("Move Horizontal");
	}

	public void FixedUpdate()
	{
		for (int i = 0; i < axleInfos.Length; i++)
		{
			if (axleInfos[i].steering)
			{
				axleInfos[i].leftWheel.steerAngle = steering;
				axleInfos[i].rightWheel.steerAngle = steering;
			}
			if (axleInfos[i].motor)
			{
				float torque = motor;
				// When the input opposes either wheel's spin, the torque is multiplied by ten;
				// e.g. rpm 200 with motor -50 gives -500.
				if (((axleInfos[i].leftWheel.rpm > 0f || axleInfos[i].rightWheel.rpm > 0f) && motor < 0f) || ((axleInfos[i].leftWheel.rpm < 0f || axleInfos[i].rightWheel.rpm < 0f) && motor > 0f))
				{
					torque *= 10f;
				}
				axleInfos[i].leftWheel.motorTorque = torque;
				axleInfos[i].rightWheel.motorTorque = torque;
			}

			ApplyLocalPositionToVisuals(axleInfos[i].leftWheel);
			ApplyLocalPositionToVisuals(axleInfos[i].rightWheel);
		}
	}

	//Finds the corresponding visual wheel
	//correctly applies the transform
	public void ApplyLocalPositionToVisuals(WheelCollider collider)
	{
		// The visual wheel has to be the collider's first child.
		Transform visualWheel = collider.transform.GetChild(0);

		Vector3 position;
		Quaternion rotation;
		collider.GetWorldPose(out position, out rotation);
		rotation = rotation * Quaternion.Euler(0f,0f,90);

		visualWheel.transform.position = position;
		visualWheel.transform.rotation = rotation;
	}

	/// <summary>
	/// True when something lies within 0.5 units of the Body along its own down direction.
	/// </summary>
	private bool IsGrounded()
	{
		return Physics.Raycast(car.Body.position, car.Body.rotation * Vector3.down, 0.5f);
	}
}
