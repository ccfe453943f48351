// Stand-in for the game engine's UI, scene, analytics and camera-effect modules.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable { }

	public class Slider : Selectable
	{
		public float value;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public enum LoadSceneMode { Single }

	public static class SceneManager
	{
		public static Action<Scene, LoadSceneMode> sceneLoaded;

		// Destroys every root not kept, builds the scene that the host registered, then tells of it.
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			Engine.Unload();
			Engine.scenes[sceneName]();
			sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
			return new AsyncOperation();
		}
	}
}

namespace UnityEngine.Analytics
{
	// No analytics service is rebuilt: an event is only logged.
	public static class Analytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Debug.Log("Analytics " + customEventName + ": " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
		}
	}
}

namespace UnityStandardAssets.CinematicEffects
{
	public class AmbientOcclusion : UnityEngine.MonoBehaviour { }

	public class LensAberrations : UnityEngine.MonoBehaviour { }
}
