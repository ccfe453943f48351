/*
 * Spawns one car per player on a circle around the map's spawn point. Each car gets a Rewired
 * player, a color and a stored spawn pose, and is registered in the static Cars list and as a
 * camera target. RemoveCars destroys them and resets the camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarManager : MonoBehaviour
{
	public static List<Car> Cars = new List<Car>();
	public GameObject CarPrefab;
	public List<Color> CarColors = new List<Color>();

	private CameraController CameraController;

	public void SpawnCars(int amount)
	{
		// Assigned only here, so RemoveCars relies on SpawnCars having run.
		CameraController = Camera.main.GetComponentInParent<CameraController>();

		Vector3 spawnCenter = Camera.main.GetComponent<Map>().SpawnLocation.position;

		for (int i = 0; i < amount; i++)
		{
			Vector3 offsetV = new Vector3();
			// Radius is amount/2, and 360/amount is integer division; for 4 cars the angles are 1,
			// 91, 181 and 271 degrees.
			offsetV.x = spawnCenter.x + amount * Mathf.Sin((360 / amount * i + 1) * Mathf.Deg2Rad) / 2;
			offsetV.z = spawnCenter.z + amount * Mathf.Cos((360 / amount * i + 1) * Mathf.Deg2Rad) / 2;
			offsetV.y = spawnCenter.y;

			// The rotation maps the car's back onto the direction to the center, so cars face
			// outward. CarColors needs at least amount entries.
			SpawnCar(offsetV, Quaternion.FromToRotation(Vector3.back, spawnCenter - offsetV), CarColors[i], i);
		}

		CameraController.SetStartPositionAndSize();
	}

	public void RemoveCars()
	{
		foreach (Car car in Cars)
		{
			Destroy(car.gameObject);
		}
		Cars.Clear();
		CameraController.Reset();
	}

	private void SpawnCar(Vector3 location, Quaternion rotation, Color color, int playerID)
	{
		GameObject car = Instantiate(CarPrefab, location, rotation);
		Car newCar = car.GetComponent<Car>();
		// The loop index doubles as the Rewired player id.
		newCar.player = Rewired.ReInput.players.GetPlayer(playerID);
		newCar.SpawnPointLocation = location;
		newCar.SpawnPointRotation = rotation;
		newCar.color = color;
		Cars.Add(newCar);
		CameraController.Targets.Add(newCar.transform);
	}
}
