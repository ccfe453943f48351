using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Rewired;
using UnityEngine;
using UnityStandardAssets.CinematicEffects;
using Xunit;

// The engine stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Setup
{
	// The game as a new process starts it: the example's scenes and prefabs, the menu loaded.
	public static void Start(int players = 1)
	{
		CarManager.Cars.Clear();
		CameraController.Targets.Clear();
		GameManager.isPlaying = false;
		// Puts back both toggles, since MapLoadAppliesTheGraphicsToggles turns ambient occlusion
		// off.
		GraphicsManager.AmbientOcclusion = GraphicsManager.Vignetting = true;
		Program.Boot();
		// Set after Boot, so it holds when a test calls StartGame; the start test expects one car
		// per player.
		Program.GameManager.Players = players;
	}

	/// <summary>
	/// Each frame gets the same delta, so game time is count times seconds; for example, Frames(3)
	/// advances 0.06 s.
	/// </summary>
	public static void Frames(int count, float seconds = 0.02f)
	{
		for (int i = 0; i < count; i++)
			Engine.RunFrame(seconds);
	}
}

public class GameTests
{
	[Theory]
	[InlineData(2)]
	[InlineData(3)]
	public void StartGamePutsTheCarsOnARingAroundTheSpawnPoint(int players)
	{
		Setup.Start(players);
		Program.GameManager.StartGame("map");

		Assert.True(GameManager.isPlaying);
		Assert.True(Program.GameManager);
		Vector3 spawn = Camera.main.GetComponent<Map>().SpawnLocation.position;
		Assert.Equal(players, CarManager.Cars.Count);
		for (int i = 0; i < players; i++)
		{
			Car car = CarManager.Cars[i];
			// 360 / players is integer division, and the +1 is in degrees; for 3 players the
			// angles are 1°, 121° and 241°, and the radius below is players / 2 = 1.5.
			float angle = (360 / players * i + 1) * Mathf.Deg2Rad;
			Vector3 place = spawn + new Vector3(players * Mathf.Sin(angle) / 2, 0f, players * Mathf.Cos(angle) / 2);
			Assert.True(car.transform.position == place);
			// The car's back axis points at the spawn point, so it faces out of the ring.
			Assert.True(car.transform.rotation * Vector3.back == (spawn - place).normalized);
			Assert.Equal(Program.GameManager.carManager.CarColors[i], car.color);
			Assert.Same(ReInput.players.GetPlayer(i), car.player);
		}
		// Framed at once: the rig over the cars' centre, the size fitted without smoothing.
		Vector3 centre = CarManager.Cars.Aggregate(Vector3.zero, (sum, car) => sum + car.transform.position) / players;
		// The rig is the camera's parent; it takes the cars' centre in x and z but stays at height
		// 0, already set by StartGame with no frame run.
		Assert.True(Camera.main.transform.parent.position == new Vector3(centre.x, 0f, centre.z));
		Assert.Equal(6.5f, Camera.main.orthographicSize);

		// Part colours are checked only after a frame, so painting them happens in a frame update,
		// not in StartGame.
		Setup.Frames(1);
		for (int i = 0; i < players; i++)
			Assert.All(CarManager.Cars[i].colorParts, part => Assert.Equal(Program.GameManager.carManager.CarColors[i], part.material.color));
	}

	[Fact]
	public void ResetGameRemovesTheCarsAndPutsTheCameraBack()
	{
		Setup.Start(2);
		Program.GameManager.StartGame("map");
		Setup.Frames(1);
		// The map's rig stands at the origin.
		Transform rig = Camera.main.transform.parent;
		Vector3 home = Vector3.zero;
		Car[] cars = CarManager.Cars.ToArray();
		// After a frame, the rig has moved toward the cars.
		Assert.True(rig.position != home);

		Program.GameManager.ResetGame();
		// ResetGame returns the rig at once, without waiting for a frame.
		Assert.True(rig.position == home);
		Assert.False(GameManager.isPlaying);
		Assert.Empty(CarManager.Cars);
		Setup.Frames(1);
		// The cars compare equal to null only after the next frame, so their removal completes
		// during the frame, not inside ResetGame.
		Assert.All(cars, car => Assert.True(car == null));
	}

	[Fact]
	public void VersionCheckOpensTheDialogOnlyForAnotherVersion()
	{
		// Console output is captured for the first check only and restored right after it.
		TextWriter console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		string shown = CheckVersion("{\"latest\":\"0.0.7\"}");
		Console.SetOut(console);
		Assert.Equal("Version 0.0.7 is available", shown);
		// The client reports its own version, 0.0.6, on the console while checking.
		Assert.Contains("clientInformation: version=0.0.6", output.ToString());
		// The same version as the client's leaves the dialog closed.
		Assert.Null(CheckVersion("{\"latest\":\"0.0.6\"}"));
		// Nothing listens: the request is refused.
		Assert.Null(CheckVersion(null));
	}

	// Starts the game against a listener that answers once; the dialog's text, or null if closed.
	static string CheckVersion(string answer)
	{
		// Port 0 lets the system pick a free port; the listener is stopped again so HttpListener
		// can bind the same port under the version URL.
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		Program.VersionURL = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		// With a null answer, nothing is started on that port, so the request is refused and the
		// dialog must stay closed.
		using var listener = new HttpListener();
		if (answer != null)
		{
			listener.Prefixes.Add(Program.VersionURL);
			listener.Start();
			// Only the first request is answered, on a continuation thread.
			listener.GetContextAsync().ContinueWith(context =>
			{
				context.Result.Response.OutputStream.Write(Encoding.UTF8.GetBytes(answer));
				context.Result.Response.Close();
			});
		}
		// The version check starts with the boot; one frame is enough for the dialog to show.
		Setup.Start();
		Setup.Frames(1);
		return Program.UIManager.UpdateDialog.activeSelf ? Program.UIManager.UpdateText.text : null;
	}

	[Fact]
	public void MapLoadAppliesTheGraphicsToggles()
	{
		Setup.Start();
		// Set after Start, which turned it on, and before StartGame, because the map load reads
		// the toggle.
		GraphicsManager.AmbientOcclusion = false;
		Program.GameManager.StartGame("map");

		Assert.False(Camera.main.GetComponent<AmbientOcclusion>().enabled);
		// Vignetting stays on from Setup.Start, and lens aberrations are expected enabled with it.
		Assert.True(Camera.main.GetComponent<LensAberrations>().enabled);
	}

	[Fact]
	public void CarTakesItsColourAndEmitsFasterThanItsSpeedAllows()
	{
		Setup.Start();
		Program.GameManager.StartGame("map");
		Setup.Frames(1);
		Car car = CarManager.Cars[0];

		ParticleSystem particles = car.ParticleHolder.GetComponentInChildren<ParticleSystem>();
		// The holder's particles are an instance of the normal particle prefab, hence the Clone
		// suffix.
		Assert.Equal("normal(Clone)", particles.gameObject.name);
		Assert.Equal(new Color(car.color.r, car.color.g, car.color.b, 0.75f), particles.GetComponent<ParticleSystemRenderer>().material.color);
		// The instance's alpha of 0.75 leaves the prefab's own material at 1, since each renderer
		// keeps its own material.
		Assert.Equal(1f, Program.NormalParticles.GetComponent<ParticleSystemRenderer>().material.color.a);

		Setup.Frames(3);
		Assert.Equal(0, particles.particleCount);
		// At rest, nothing is emitted; at 60 along x, one particle is expected per frame, 3 in
		// three frames.
		car.rb.velocity = new Vector3(60f, 0f, 0f);
		Setup.Frames(3);
		Assert.Equal(3, particles.particleCount);
		// With time scale 0, emission stops and the count stays at 3.
		Time.timeScale = 0f;
		Setup.Frames(3);
		Assert.Equal(3, particles.particleCount);
	}

	[Fact]
	public void CameraFollowsTheActiveCarsAndNeverZoomsInPastMinSize()
	{
		Setup.Start(2);
		Program.GameManager.StartGame("map");
		Transform rig = Camera.main.transform.parent;
		float minSize = rig.GetComponent<CameraController>().MinSize;
		Car far = CarManager.Cars[0], near = CarManager.Cars[1];
		// Spreads the cars 40 units apart in x, so the camera must widen.
		far.transform.position = new Vector3(40f, 0f, 5f);

		// 200 frames of 0.02 s give 4 s for the smoothing to settle on the midpoint.
		Setup.Frames(200);
		Assert.True((rig.position - (far.transform.position + near.transform.position) / 2f).magnitude < 0.01f);
		Assert.True(Camera.main.orthographicSize > 10f);

		// An inactive car is no longer followed, so the rig shrinks toward the remaining car.
		far.gameObject.SetActive(false);
		for (int i = 0; i < 200; i++)
		{
			Engine.RunFrame(0.02f);
			// Checked each frame, so zooming in never undershoots MinSize by more than rounding.
			Assert.True(Camera.main.orthographicSize >= minSize - 1e-4f);
		}
		Assert.True((rig.position - near.transform.position).magnitude < 0.01f);
		Assert.True(Camera.main.orthographicSize < minSize + 0.01f);
	}
}
