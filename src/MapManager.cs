/*
 * Loads map scenes asynchronously. On each loaded scene not named menu, it spawns cars through
 * GameManager and applies the graphics settings to the camera.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MapManager : MonoBehaviour
{
	public GameManager GameManager;

	private void Awake()
	{
		SceneManager.sceneLoaded += MapWasLoaded;
	}

	private void MapWasLoaded(Scene scene, LoadSceneMode args)
	{
		if (scene.name != "menu")
		{
			GameManager.MapLoaded();
			GraphicsManager.UpdateCamera();
		}
	}

	public void LoadMap(string mapName)
	{
		SceneManager.LoadSceneAsync(mapName);
	}

}
