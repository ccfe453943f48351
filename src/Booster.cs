/*
 * Collects the rigidbodies that enter the trigger. When no cooldown is running, it gives each one
 * an instant velocity change of Direction, emits five particles, clears the list and waits 0.15
 * seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Booster : MonoBehaviour
{
	public Vector3 Direction;

	private bool boosting = false;
	/// <summary>
	/// A body is listed only on entry, so it gets one boost per entry. Bodies that enter during the
	/// cooldown wait here until it ends, unless they leave first.
	/// </summary>
	private List<Rigidbody> rigidbodies = new List<Rigidbody>();

	private WaitForSeconds CoolDown = new WaitForSeconds(0.15f);

	private ParticleSystem m_ps;
	private ParticleSystem ps
	{
		get
		{
			return m_ps ?? (m_ps = GetComponentInChildren<ParticleSystem>());
		}
	}

	private void Update()
	{
		if (!boosting && rigidbodies.Count > 0)
		{
			StartCoroutine(Boost());
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!other.attachedRigidbody)
			return;

		// One body can bring several colliders into the trigger; the check keeps a single entry so
		// it is not boosted twice.
		if (!rigidbodies.Contains(other.attachedRigidbody))
		{
			rigidbodies.Add(other.attachedRigidbody);
		}
	}

	private IEnumerator Boost()
	{
		boosting = true;

		ps.Emit(5);
		foreach (Rigidbody rb in rigidbodies)
		{
			rb.AddForce(Direction, ForceMode.VelocityChange);
		}
		rigidbodies.Clear();
		yield return CoolDown;
		boosting = false;
	}

	private void OnTriggerExit(Collider other)
	{
		rigidbodies.Remove(other.attachedRigidbody);
	}
}
