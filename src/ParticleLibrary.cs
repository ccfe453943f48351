/*
 * Builds a static name-to-prefab lookup from the Inspector array in Awake; Car instantiates
 * particle prefabs by name from it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleLibrary : MonoBehaviour
{
	public ParticleData[] _Particles;

	public static Dictionary<string, GameObject> Particles;

	private void Awake()
	{
		Particles = new Dictionary<string, GameObject>();

		for (int i = 0; i < _Particles.Length; i++)
		{
			// Dictionary.Add throws on a repeated name.
			Particles.Add(_Particles[i].ParticleName, _Particles[i].ParticleSystemGameobject);
		}
	}
}
