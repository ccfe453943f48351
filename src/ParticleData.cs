using UnityEngine;

/// <summary>
/// One named particle prefab of the ParticleLibrary.
/// </summary>
[System.Serializable]
public class ParticleData
{
	public string ParticleName;
	public GameObject ParticleSystemGameobject;
}
