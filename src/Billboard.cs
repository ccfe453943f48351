/*
 * Each frame copies the main camera's forward and up onto this object, so it stays parallel to the
 * view.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
	private Camera cam;

	void Awake()
	{
		cam = Camera.main;
	}

	void Update()
	{
		transform.LookAt(transform.position + cam.transform.rotation * Vector3.forward, cam.transform.rotation * Vector3.up);
	}
}
