/*
 * Marks the car spawn center; CarManager reads it from the main camera.
 */
using UnityEngine;

public class Map : MonoBehaviour
{
	public Transform SpawnLocation;
}
