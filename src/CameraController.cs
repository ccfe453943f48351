/*
 * Follows every active transform in the static Targets list. Each frame the rig glides toward
 * their average position at its own height, and the child orthographic camera zooms until all of
 * them fit plus a margin. Spawned cars are added to Targets. Reset clears the list and restores
 * the pose captured in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraController : MonoBehaviour
{
	/// <summary>
	/// Shared across instances and filled by the spawning code; inactive entries are skipped, not
	/// removed.
	/// </summary>
	[HideInInspector]
	public static List<Transform> Targets = new List<Transform>();

	public float DampTime = 0.3f;
	public float ScreenEdgeBuffer = 4f;
	public float MinSize = 6.5f;

	private Camera Camera;
	/// <summary>
	/// SmoothDamp velocity state, carried between frames together with MoveVelocity.
	/// </summary>
	private float ZoomSpeed;

	private Vector3 MoveVelocity;
	private Vector3 DesiredPosition;

	private Quaternion DefaultRotation;
	private Vector3 DefaultPosition;

	private void Awake()
	{
		Camera = GetComponentInChildren<Camera>();

		DefaultRotation = new Quaternion(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);
		DefaultPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
	}

	private void Update()
	{
		// Move runs first so that Zoom measures against this frame's DesiredPosition.
		Move();
		Zoom();
	}

	public void Reset()
	{
		Targets.Clear();
		transform.rotation = DefaultRotation;
		transform.position = DefaultPosition;
	}

	private void Move()
	{
		FindAveragePosition();

		transform.position = Vector3.SmoothDamp(transform.position, DesiredPosition, ref MoveVelocity, DampTime);
	}

	private void FindAveragePosition()
	{
		Vector3 averagePosition = Vector3.zero;
		int numTargets = 0;

		for (int i = 0; i < Targets.Count; i++)
		{
			if (!Targets[i].gameObject.activeSelf)
				continue;

			averagePosition += Targets[i].position;
			numTargets++;
		}

		if (numTargets > 0)
			averagePosition /= numTargets;

		// Keeping the current height means only x and z follow the targets; with no active target
		// the goal is the world origin at this height.
		averagePosition.y = transform.position.y;

		DesiredPosition = averagePosition;
	}

	private void Zoom()
	{
		float requiredSize = FindRequiredSize();

		Camera.orthographicSize = Mathf.SmoothDamp(Camera.orthographicSize, requiredSize, ref ZoomSpeed, DampTime);
	}

	private float FindRequiredSize()
	{
		// Works in the rig's local space. Orthographic size is half the view height, so horizontal
		// distance is divided by the aspect.
		Vector3 desiredLocalPosition = transform.InverseTransformPoint(DesiredPosition);

		float size = 0f;

		for (int i = 0; i < Targets.Count; i++)
		{
			if (!Targets[i].gameObject.activeSelf)
				continue;

			Vector3 targetLocalPos = transform.InverseTransformPoint(Targets[i].position);
			Vector3 desiredPosToTarget = targetLocalPos - desiredLocalPosition;

			size = Mathf.Max(size, Mathf.Abs(desiredPosToTarget.y));
			// Example: at aspect 1.78, a target 8 units right of the center needs 8/1.78 ≈ 4.5;
			// the 4-unit buffer makes 8.5, which is above MinSize 6.5.
			size = Mathf.Max(size, Mathf.Abs(desiredPosToTarget.x)/Camera.aspect);
		}

		size += ScreenEdgeBuffer;

		size = Mathf.Max(size, MinSize);

		return size;
	}

	/// <summary>
	/// Snaps position and size with no damping, for the first frame after the cars spawn.
	/// </summary>
	public void SetStartPositionAndSize()
	{
		FindAveragePosition();
		transform.position = DesiredPosition;

		Camera.orthographicSize = FindRequiredSize();
	}
}
