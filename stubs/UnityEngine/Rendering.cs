// Stand-in for the game engine: plain rendering types, nothing is drawn.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float aspect => 16f / 9f;

		public static Camera main => Engine.objects.Where(o => o.Runs).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
	}

	[Serializable]
	public class Material
	{
		public Color color = new Color(1f, 1f, 1f);
	}

	public class Renderer : Component
	{
		// Each renderer has its own material, also when copied.
		public Material material = new Material();
	}

	public class ParticleSystemRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		// Counts the particles emitted so far.
		public int particleCount;

		public void Emit(int count) => particleCount += count;
	}
}
