/*
 * Checks how Rewired input reaches the car's wheels and the controls screen: keyboard driving,
 * shown keys or pads, switching input type, cycling pads and rebinding a key with its timeout.
 * Keys are simulated through Keyboard.heldKeys and pads by adding Joystick objects to
 * ReInput.controllers.Joysticks; results are read from the wheel colliders, player 0's axes and
 * the labels and buttons of Program.UIManager.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Rewired;
using UnityEngine;
using Xunit;

public class InputTests
{
	static Player First => ReInput.players.GetPlayer(0);
	static UIManager UI => Program.UIManager;
	/// <summary>
	/// Labels in up, down, right, left order, which is why the default keys read W, S, D, A.
	/// </summary>
	static string[] Keys => new[] { Program.Label(UI.KeyUp), Program.Label(UI.KeyDown), Program.Label(UI.KeyRight), Program.Label(UI.KeyLeft) };

	[Fact]
	public void HeldKeysDriveTheWheelsAndBrakeAgainstTheSpin()
	{
		Setup.Start();
		Program.GameManager.StartGame("map");
		CarController controller = CarManager.Cars[0].GetComponent<CarController>();
		AxleInfo front = controller.axleInfos[0], rear = controller.axleInfos[1];
		// W and D give full throttle and full right steer.
		ReInput.controllers.Keyboard.heldKeys.UnionWith(new[] { KeyCode.W, KeyCode.D });

		Setup.Frames(2);
		// Only the rear axle drives and only the front axle steers.
		Assert.Equal(controller.maxMotorTorque, rear.leftWheel.motorTorque);
		Assert.Equal(0f, front.leftWheel.motorTorque);
		Assert.Equal(controller.maxSteeringAngle, front.rightWheel.steerAngle);
		Assert.Equal(0f, rear.leftWheel.steerAngle);
		// Wheel colliders hang directly under the car's root.
		Assert.Same(controller.transform, rear.leftWheel.transform.parent);
		// The wheel's visual child is placed at the collider's pose.
		Assert.True(front.leftWheel.transform.GetChild(0).position == front.leftWheel.transform.position);

		// With the front axle driving and the left wheels turning backward at -5 rpm under forward
		// throttle, the torque expected is ten times the maximum, the brake against the spin.
		front.motor = true;
		front.leftWheel.rpm = rear.leftWheel.rpm = -5f;
		Setup.Frames(1);
		Assert.Equal(controller.maxMotorTorque * 10f, rear.rightWheel.motorTorque);
	}

	[Fact]
	public void ControlsScreenShowsTheKeysThePadOrNone()
	{
		Setup.Start();
		Program.ControlsPanel.SetActive(true);
		// With no pad assigned, the screen shows the keyboard.
		Assert.Equal("Keyboard", UI.InputType.text);
		Assert.Equal(new[] { "W", "S", "D", "A" }, Keys);

		// Closing and reopening the panel makes the screen read the new assignment.
		Program.ControlsPanel.SetActive(false);
		var pad = new Joystick("Pad");
		// The pad is second in the joystick list, so it shows as "1: Pad".
		ReInput.controllers.Joysticks.AddRange(new[] { new Joystick("Other"), pad });
		First.controllers.AddController(pad, false);
		Program.ControlsPanel.SetActive(true);
		Assert.Equal("Controller", UI.InputType.text);
		Assert.Equal("1: Pad", UI.SelectedController.text);
		Assert.True(UI.ControllerInput.activeSelf);

		First.controllers.ClearAllControllers();
		// Clearing controllers updates nothing by itself; SelectedPlayerChanged refreshes the text
		// to "none".
		Program.ControllerManager.SelectedPlayerChanged();
		Assert.Equal("none", UI.SelectedController.text);
	}

	[Fact]
	public void SwitchInputTypeMovesThePlayerBetweenKeyboardAndPad()
	{
		Setup.Start();
		Program.ControlsPanel.SetActive(true);
		// W held before the switch shows whether the keyboard still drives player 0.
		ReInput.controllers.Keyboard.heldKeys.Add(KeyCode.W);

		Program.ControllerManager.SwitchInputType();
		Assert.Equal("Controller", UI.InputType.text);
		Assert.False(UI.KeyboardInput.activeSelf);
		// On pad input, the held W no longer moves the axis.
		Assert.Equal(0f, First.GetAxis("Move Vertical"));

		Program.ControllerManager.SwitchInputType();
		Assert.Equal("Keyboard", UI.InputType.text);
		Assert.True(UI.KeyboardInput.activeSelf);
		// Back on the keyboard, the same W gives full vertical input again.
		Assert.Equal(1f, First.GetAxis("Move Vertical"));
	}

	[Fact]
	public void NextAndPreviousControllerWrapRound()
	{
		Setup.Start();
		// Pad A's 0.5 vertical shows that assigning it reaches player 0's axis.
		var a = new Joystick("Pad A") { vertical = 0.5f };
		ReInput.controllers.Joysticks.AddRange(new[] { a, new Joystick("Pad B") });
		Program.ControlsPanel.SetActive(true);
		ControllerManager controls = Program.ControllerManager;
		string Show(Action change)
		{
			change();
			return UI.SelectedController.text;
		}

		// Without a pad, previous picks the last and next the first.
		Assert.Equal(new[] { "1: Pad B", "0: Pad A", "1: Pad B" }, new[] { Show(controls.PreviousController), Show(controls.NextController), Show(controls.PreviousController) });
		// With no pad assigned, next starts again at the first pad.
		First.controllers.ClearAllControllers();
		Assert.Equal("0: Pad A", Show(controls.NextController));
		Assert.Equal(new[] { a }, First.controllers.Joysticks);
		Assert.Equal(0.5f, First.GetAxis("Move Vertical"));
	}

	[Fact]
	public void ChangeKeyTakesTheNextKeyPressedAndLocksTheMenuMeanwhile()
	{
		Setup.Start();
		Program.ControlsPanel.SetActive(true);

		// Starts waiting for a key for the up slot; two frames let the screen show the waiting
		// state.
		Program.ControllerManager.ChangeKey("up");
		Setup.Frames(2);
		Assert.Equal("?", Program.Label(UI.KeyUp));
		// While waiting, the other keys, the player slider and Back are locked.
		Assert.False(UI.KeyLeft.interactable);
		Assert.False(UI.SelectedPlayerSlider.interactable);
		Assert.False(UI.BackButton.interactable);

		ReInput.controllers.Keyboard.heldKeys.Add(KeyCode.I);
		Setup.Frames(1);
		Assert.Equal(new[] { "I", "S", "D", "A" }, Keys);
		Assert.True(UI.BackButton.interactable);
		Assert.True(UI.PlayerSlider.interactable);
		Assert.Equal(1f, First.GetAxis("Move Vertical"));
		ReInput.controllers.Keyboard.heldKeys.Clear();
		ReInput.controllers.Keyboard.heldKeys.Add(KeyCode.W);
		Assert.Equal(0f, First.GetAxis("Move Vertical"));
	}

	[Fact]
	public void ChangeKeyKeepsTheOldKeyAfterFiveSeconds()
	{
		Setup.Start();
		Program.ControlsPanel.SetActive(true);

		Program.ControllerManager.ChangeKey("down");
		// A frame here is at most 0.02 s and each loop sleeps 20 ms, so at most 241 frames, under
		// five seconds of frame time, run; the five-second limit is expected to follow the real
		// clock.
		Stopwatch watch = Stopwatch.StartNew();
		while (watch.Elapsed < TimeSpan.FromSeconds(4.8))
		{
			Setup.Frames(1);
			Thread.Sleep(20);
		}
		// At 4.8 s, the slot is still waiting.
		Assert.Equal("?", Program.Label(UI.KeyDown));
		Thread.Sleep(400);
		Setup.Frames(1);
		// Past five seconds, the wait ends and the old key S is kept, with the button unlocked.
		Assert.Equal("S", Program.Label(UI.KeyDown));
		Assert.True(UI.KeyDown.interactable);
	}
}
