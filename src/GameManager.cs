/*
 * Links the menu to play. StartGame sets isPlaying and loads a map scene, MapManager then calls
 * MapLoaded to spawn Players cars, and ResetGame removes them. Outside the editor it also sends a
 * version analytics event and checks an online release feed.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class GameManager : MonoBehaviour
{
	public UIManager UIManager;
	public CarManager carManager;
	public MapManager MapManager;


	public static string VERSION = "0.0.6";
	public string VersionURL = "https://itch.io/api/1/x/wharf/latest?target=exampledev/mini-wheels&channel_name=windows";
	/// <summary>
	/// Static so that ControllerManager can read it to lock the player count.
	/// </summary>
	public static bool isPlaying = false;

	public int Players = 1;

	private void Awake()
	{
		if (!Application.isEditor)
		{
			StartCoroutine(GetVersion());
			Analytics.CustomEvent("clientInformation", new Dictionary<string, object>
			{
				{ "version", VERSION }
			});
		}
	}

	public void StartGame(string mapName)
	{
		isPlaying = true;
		MapManager.LoadMap(mapName);
	}

	public void MapLoaded()
	{
		carManager.SpawnCars(Players);
	}

	public void ResetGame()
	{
		carManager.RemoveCars();

		isPlaying = false;
	}

	private IEnumerator GetVersion()
	{
		UnityWebRequest www = UnityWebRequest.Get(VersionURL);
		yield return www.Send();
		if (www.isError)
		{
			Debug.Log("Version couldn't be checked:" + www.error);
		}
		else
		{
			Regex reg = new Regex("[0-9]+\\.[0-9]+\\.[0-9]+");
			// The first run of three dot-separated numbers in the response is taken as the latest
			// release.
			Match version = reg.Match(www.downloadHandler.text);

			if (version.Success)
			{
				// Plain string comparison, so any difference, newer or older, opens the dialog;
				// e.g. 1.2.10 against 1.2.9.
				if (version.Value != VERSION)
				{
					UIManager.ShowUpdateDialog(version.Value);
				}
				else
				{
					Debug.Log("Version is up to date");
				}
			}
			else
			{
				Debug.Log("Regex couldn't find version");
			}
		}
	}
}
