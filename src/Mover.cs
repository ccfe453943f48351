/*
 * Moves a rigidbody back and forth between its start position and LocationTo at Speed units per
 * second. At each end it swaps the two endpoints and pauses for WaitTime.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Mover : MonoBehaviour
{
	public float Speed;
	public float WaitTime;
	public Vector3 LocationTo;

	public bool Active = true;

	private Vector3 LocationFrom;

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
		LocationFrom = new Vector3(rb.position.x, rb.position.y, rb.position.z);

		StartCoroutine(Move());
	}

	private IEnumerator Move()
	{
		// Active is checked only between trips, so clearing it stops the object at the next end,
		// and the coroutine does not restart.
		while (Active)
		{
			while (rb.position != LocationTo)
			{
				// MoveTowards never overshoots, so the position reaches LocationTo exactly and the
				// inner loop ends.
				rb.MovePosition(Vector3.MoveTowards(rb.position, LocationTo, Time.deltaTime * Speed));
				yield return null;
			}

			if (rb.position == LocationTo)
			{
				LocationTo = new Vector3(LocationFrom.x, LocationFrom.y, LocationFrom.z);
				LocationFrom = new Vector3(rb.position.x, rb.position.y, rb.position.z);

				yield return new WaitForSeconds(WaitTime);
			}

			yield return null;
		}
	}
}
