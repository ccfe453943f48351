/*
 * Sets up a small game in the stub engine and plays one session. Boot resets the engine and input,
 * builds the particle and car prefabs, registers the menu and map builders, and loads the menu.
 * The menu load runs BuildMenu at once, which wires the managers and widgets into the static
 * fields. Main then sets the player count and starts the map. It holds W for fifty frames and logs
 * each car, opens the controls panel and logs player 1's bindings, and finally resets the game.
 * Boot must come first, because GameManager and UIManager stay null until the menu is built.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CinematicEffects;

/// <summary>
/// Does the engine's part: registers the scenes, builds the prefabs and loads the menu, then plays a
/// game as the menu's buttons would.
/// </summary>
public static class Program
{
	// Points the version check at this machine; the tests start their own listener.
	public static string VersionURL = "http://127.0.0.1:9/latest";

	public static GameObject CarPrefab;
	public static GameObject NormalParticles;
	public static GameManager GameManager;
	public static UIManager UIManager;
	public static GameObject ControlsPanel;
	public static ControllerManager ControllerManager;

	public static void Main(string[] args)
	{
		Boot();
		// A first argument that is not a number makes int.Parse throw; no range is checked here.
		GameManager.Players = args.Length > 0 ? int.Parse(args[0]) : 1;
		GameManager.StartGame("map");

		// Player 1 holds forward for a second.
		ReInput.controllers.Keyboard.heldKeys.Add(KeyCode.W);
		// Fifty frames of 0.02 s at a time scale of 1 make one second, so Time.time ends at 1.
		for (int i = 0; i < 50; i++)
			Engine.RunFrame(0.02f);
		for (int i = 0; i < CarManager.Cars.Count; i++)
		{
			Car car = CarManager.Cars[i];
			// axleInfos[1] is the rear pair built with motor set, so this reads a driven wheel's
			// torque.
			Debug.Log("Car " + (i + 1) + ": colour " + car.color + ", at " + car.transform.position + ", wheel torque " + car.GetComponent<CarController>().axleInfos[1].leftWheel.motorTorque);
		}
		// The held keys are one set shared by every player's GetAxis, so clearing it stops all
		// keyboard input for the steps that follow.
		ReInput.controllers.Keyboard.heldKeys.Clear();
		Debug.Log("Camera at " + Camera.main.transform.position + ", size " + Camera.main.orthographicSize.ToString("F2"));

		// Managers is already running, so activating the panel makes the engine send Awake and
		// OnEnable to its ControllerManager before the texts below are read, with no frame run.
		ControlsPanel.SetActive(true);
		Debug.Log("Controls of player 1: " + UIManager.InputType.text + ", controller " + UIManager.SelectedController.text + ", keys " + Label(UIManager.KeyUp)
			+ " " + Label(UIManager.KeyDown) + " " + Label(UIManager.KeyRight) + " " + Label(UIManager.KeyLeft));

		GameManager.ResetGame();
		Debug.Log("Game over: " + CarManager.Cars.Count + " cars, camera at " + Camera.main.transform.position);
	}

	/// <summary>
	/// The button itself has no Text, so the search falls through to the Label child that Key
	/// creates.
	/// </summary>
	public static string Label(Button key) => key.GetComponentInChildren<Text>().text;

	public static void Boot()
	{
		Engine.Clear();
		// Gives fresh players with their default maps and an empty set of held keys, so a second
		// Boot starts from scratch.
		ReInput.Reset();
		// As a prefab it gets no messages and is not unloaded; ParticleLibrary finds it under the
		// name "normal".
		NormalParticles = Engine.MakePrefab(new GameObject("normal"));
		NormalParticles.AddComponent<ParticleSystem>();
		NormalParticles.AddComponent<ParticleSystemRenderer>();
		CarPrefab = BuildCar();
		Engine.AddScene("menu", BuildMenu);
		Engine.AddScene("map", BuildMap);
		// In this engine the load is synchronous: it unloads the roots that are not kept and runs
		// BuildMenu before returning.
		SceneManager.LoadSceneAsync("menu");
	}

	// Body, particle holder, and four wheel colliders each with its visual wheel as first child.
	static GameObject BuildCar()
	{
		// The prefab itself never runs; only the copies made from it get messages.
		GameObject car = Engine.MakePrefab(new GameObject("Car"));
		car.AddComponent<Collider>();
		Car script = car.AddComponent<Car>();
		script.rb = car.AddComponent<Rigidbody>();
		script.Body = Child("Body", car.transform, Vector3.zero).transform;
		script.ParticleHolder = Child("Particles", car.transform, new Vector3(0f, 0f, -1f));
		var colorParts = new List<Renderer> { script.Body.gameObject.AddComponent<Renderer>() };
		var wheels = new WheelCollider[4];
		for (int i = 0; i < 4; i++)
		{
			// The traced offsets are: i=0 at (-0.5, -0.2, 0.7) front left, i=1 front right, i=2 at
			// (-0.5, -0.2, -0.7) rear left, and i=3 rear right. This order is what makes axle 0
			// the front and axle 1 the rear.
			wheels[i] = Child("Wheel " + i, car.transform, new Vector3(i % 2 == 0 ? -0.5f : 0.5f, -0.2f, i < 2 ? 0.7f : -0.7f)).AddComponent<WheelCollider>();
			// colorParts ends with five renderers: the body first, then one visual for each wheel.
			colorParts.Add(Child("Visual", wheels[i].transform, Vector3.zero).AddComponent<Renderer>());
		}
		script.colorParts = colorParts.ToArray();
		CarController controller = car.AddComponent<CarController>();
		controller.maxMotorTorque = 200f;
		controller.maxSteeringAngle = 30f;
		controller.axleInfos = new[]
		{
			new AxleInfo { leftWheel = wheels[0], rightWheel = wheels[1], steering = true },
			new AxleInfo { leftWheel = wheels[2], rightWheel = wheels[3], motor = true },
		};
		return car;
	}

	// The managers and the UI on one object that survives map loads; the panels start closed.
	public static void BuildMenu()
	{
		GameObject managers = new GameObject("Managers");
		// Kept inactive while wiring, so each manager's Awake and OnEnable wait for the
		// SetActive(true) at the end, when all references are set. Otherwise, AddComponent on a
		// running object would wake them at once.
		managers.SetActive(false);
		managers.AddComponent<DoNotDestroy>();
		UIManager = managers.AddComponent<UIManager>();
		GameManager = managers.AddComponent<GameManager>();
		CarManager carManager = managers.AddComponent<CarManager>();
		MapManager mapManager = managers.AddComponent<MapManager>();
		ParticleLibrary library = managers.AddComponent<ParticleLibrary>();
		GameManager.UIManager = UIManager;
		GameManager.carManager = carManager;
		GameManager.MapManager = mapManager;
		GameManager.VersionURL = VersionURL;
		mapManager.GameManager = GameManager;
		carManager.CarPrefab = CarPrefab;
		carManager.CarColors = new List<Color> { new Color(1f, 0f, 0f), new Color(0f, 0f, 1f), new Color(0f, 1f, 0f), new Color(1f, 1f, 0f) };
		library._Particles = new[] { new ParticleData { ParticleName = "normal", ParticleSystemGameobject = NormalParticles } };

		Transform canvas = Child("Canvas", managers.transform, Vector3.zero).transform;
		UIManager.PlayerSlider = Widget<Slider>("Players", canvas);
		UIManager.UpdateDialog = Child("Update Dialog", canvas, Vector3.zero);
		UIManager.UpdateText = Widget<Text>("Text", UIManager.UpdateDialog.transform);
		UIManager.UpdateDialog.SetActive(false);

		ControlsPanel = Child("Controls", canvas, Vector3.zero);
		ControlsPanel.SetActive(false);
		Transform panel = ControlsPanel.transform;
		UIManager.ControlsSlider = UIManager.SelectedPlayerSlider = Widget<Slider>("Player", panel);
		UIManager.ControlsSlider.value = 1f;
		UIManager.InputType = Widget<Text>("Input Type", panel);
		UIManager.SelectedController = Widget<Text>("Selected Controller", panel);
		UIManager.ControllerButton = Widget<Button>("Switch Input", panel);
		UIManager.BackButton = Widget<Button>("Back", panel);
		UIManager.ControllerInput = Child("Controller Input", panel, Vector3.zero);
		UIManager.KeyboardInput = Child("Keyboard Input", panel, Vector3.zero);
		// The keys must come after KeyboardInput is assigned, because Key parents each key under
		// it.
		UIManager.KeyUp = Key("Up");
		UIManager.KeyDown = Key("Down");
		UIManager.KeyRight = Key("Right");
		UIManager.KeyLeft = Key("Left");
		ControllerManager = ControlsPanel.AddComponent<ControllerManager>();
		ControllerManager.UIManager = UIManager;
		managers.SetActive(true);
	}

	// The camera rig over the spawn point's side, its camera holding the map and both effects.
	public static void BuildMap()
	{
		GameObject spawn = new GameObject("Spawn Point");
		spawn.transform.position = new Vector3(10f, 0f, 5f);
		GameObject rig = new GameObject("Camera Rig");
		// This tilts 40 degrees about x, then turns 60 degrees about y. The camera sits 30 units
		// back along the rig's local -z.
		rig.transform.rotation = Quaternion.Euler(40f, 60f, 0f);
		GameObject camera = Child("Main Camera", rig.transform, new Vector3(0f, 0f, -30f));
		camera.AddComponent<Camera>();
		camera.AddComponent<Map>().SpawnLocation = spawn.transform;
		camera.AddComponent<AmbientOcclusion>();
		camera.AddComponent<LensAberrations>();
		rig.AddComponent<CameraController>();
	}

	static GameObject Child(string name, Transform parent, Vector3 localPosition)
	{
		GameObject child = new GameObject(name);
		// Passing false keeps the local values, so the localPosition set next is relative to the
		// parent.
		child.transform.SetParent(parent, false);
		child.transform.localPosition = localPosition;
		return child;
	}

	/// <summary>
	/// The new() constraint is there because AddComponent demands it.
	/// </summary>
	static T Widget<T>(string name, Transform parent) where T : Component, new() => Child(name, parent, Vector3.zero).AddComponent<T>();

	static Button Key(string name)
	{
		Button key = Widget<Button>(name, UIManager.KeyboardInput.transform);
		Widget<Text>("Label", key.transform);
		return key;
	}
}
