/*
 * Follows the parent's position at a world-space Offset, ignoring parent rotation.
 */
using UnityEngine;

public class Hover : MonoBehaviour
{
	public Vector3 Offset;

	void Update()
	{
		transform.position = transform.parent.position + Offset;
	}
}
