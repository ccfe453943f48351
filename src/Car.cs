using UnityEngine;
using Rewired;

public class Car : MonoBehaviour
{
	public Renderer[] colorParts;
	public Player player;
	public Color color;
	public GameObject ParticleHolder;
	public Vector3 SpawnPointLocation;
	public Quaternion SpawnPointRotation;

	public Transform Body;
	public Rigidbody rb;

	private ParticleSystem ps;

	public void Start()
	{
		// ParticleLibrary.Particles must already hold "normal", or the lookup throws.
		SetParticles("normal");
		UpdateColor();

		rb = GetComponent<Rigidbody>();
		// Moves the center of mass 0.125 down and 0.1 forward from its computed spot, so the car
		// is harder to tip.
		rb.centerOfMass = new Vector3(0f, -0.125f, 0.1f) + rb.centerOfMass;

		//sets the color of the particle effects to a semi-transparent version of the car's wheel color
		GetComponentInChildren<ParticleSystemRenderer>().material.color = new Color(color.r, color.g, color.b, 0.75f);
	}

	public void Update()
	{
		//the chance of particles being emitted relates to the velocity of the car (faster, more particles)
		if (Random.Range(0f, 50f) < rb.velocity.magnitude && Time.timeScale > 0f)
		{
			// The chance per frame is speed/50: at 25 about one frame in two emits, and at 50 or
			// more every frame does. A zero timeScale stops emission.
			ps.Emit(1);
		}
	}

	public void SetParticles(string ParticleName)
	{
		if (ParticleHolder.GetComponentInChildren<ParticleSystem>())
		{
			Destroy(ps.gameObject);
		}
		GameObject createdParticles = Instantiate(ParticleLibrary.Particles[ParticleName], ParticleHolder.transform, false);
		ps = createdParticles.GetComponent<ParticleSystem>();
	}

	private void UpdateColor()
	{
		for (int i = 0; i < colorParts.Length; i++)
		{
			colorParts[i].material.color = color;
		}
	}
}
