using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Spins a rigidbody about the world down axis by Speed degrees every frame, with no deltaTime
/// scaling, so its turn rate follows the frame rate.
/// </summary>
public class Rotator : MonoBehaviour
{
	public float Speed;

	public bool Active = true;

	private Rigidbody m_rigidBody;
	private Rigidbody rb
	{
		get
		{
			return m_rigidBody ?? (m_rigidBody = GetComponent<Rigidbody>());
		}
	}

	private void Start()
	{
		StartCoroutine(Rotate());
	}

	private IEnumerator Rotate()
	{
		// Once Active is false the coroutine ends, and setting it true again does not restart it.
		while (Active)
		{
			rb.MoveRotation(Quaternion.AngleAxis(Speed, Vector3.down) * transform.rotation);
			yield return null;
		}
	}
}
