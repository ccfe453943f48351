/*
 * Backs the controls menu for the player chosen on ControlsSlider. It shows and switches between
 * keyboard and joystick input, cycles which joystick is assigned, and rebinds the four keyboard
 * directions. A rebind runs as a coroutine: it locks the menu, waits up to five seconds for a key,
 * writes the key into every keyboard map, then refreshes the labels. Each public method reads the
 * slider again, so the player is whatever it shows at call time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Rewired;
using Rewired.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

public class ControllerManager : MonoBehaviour
{
	public UIManager UIManager;

	/// <summary>
	/// Refreshes the panel each time it is shown.
	/// </summary>
	private void OnEnable()
	{
		SelectedPlayerChanged();
	}

	//RewiredInputMangaer
	#region Set Controller
	public void SelectedPlayerChanged()
	{
		ShowBoundController();
	}

	public void ShowBoundController()
	{
		// The slider is 1-based, so value 1 selects Rewired player 0.
		Rewired.Player player = Rewired.ReInput.players.GetPlayer((int)UIManager.ControlsSlider.value - 1);
		bool hasKeyboard = false;
		// Only checks whether at least one keyboard map exists.
		foreach (ControllerMap map in player.controllers.maps.GetAllMaps(ControllerType.Keyboard))
		{
			hasKeyboard = true;
			break;
		}

		//if player has a controller, default to that
		if (player.controllers.joystickCount > 0)
		{
			// A joystick wins when the player has both.
			SetInputType(ControllerType.Joystick);
			UpdateWhichController(player);
		}
		else if (!hasKeyboard)
		{
			// UpdateWhichController leaves the label untouched when there is no joystick, so this
			// text stays while joystick mode is still chosen.
			UIManager.SelectedController.text = "none";

			SetInputType(ControllerType.Joystick);
			UpdateWhichController(player);
		}
		else
		{
			SetInputType(ControllerType.Keyboard);
			UpdateWhichKeys(player);
		}
	}

	private void SetInputType(ControllerType controllerType)
	{
		Rewired.Player player = Rewired.ReInput.players.GetPlayer((int)UIManager.ControlsSlider.value - 1);
		switch (controllerType)
		{
			case ControllerType.Keyboard:
				// Removes the joysticks so that only the keyboard drives the player.
				player.controllers.ClearAllControllers();	
				
				int keyboardCount = 0;
				foreach (ControllerMap map in player.controllers.maps.GetAllMaps(ControllerType.Keyboard))
				{
					keyboardCount++;
				}

				if (keyboardCount == 0)
				{
					// A player with no keyboard maps gets the defaults, so there are keys to show
					// and rebind.
					player.controllers.maps.LoadDefaultMaps(ControllerType.Keyboard);
				}

				player.controllers.maps.SetAllMapsEnabled(true);

				UIManager.ControllerInput.SetActive(false);
				UIManager.KeyboardInput.SetActive(true);

				UIManager.InputType.text = "Keyboard";
				UIManager.SelectedController.text = "None";
				
				break;
			case ControllerType.Joystick:
				// Assigns no joystick; one comes from NextController or PreviousController.
				player.controllers.maps.ClearMaps(ControllerType.Keyboard, false);	//clears only keyboard maps, not all maps!

				UIManager.KeyboardInput.SetActive(false);
				UIManager.ControllerInput.SetActive(true);

				UIManager.InputType.text = "Controller";
				break;
		}
	}

	private void UpdateWhichController(Rewired.Player player)
	{
		if (player.controllers.Joysticks.Count > 0)
		{
			// The label shows the joystick's position in Rewired's global list, a colon and its
			// name.
			UIManager.SelectedController.text = Rewired.ReInput.controllers.Joysticks.IndexOf(player.controllers.Joysticks[0]) + ": " + player.controllers.Joysticks[0].name;
		}
	}

	public void SwitchInputType()
	{
		// Decides by which panel is visible, so it always flips to the other input type.
		if (UIManager.ControllerInput.activeSelf)
		{
			SetInputType(ControllerType.Keyboard);
		}
		else
		{
			SetInputType(ControllerType.Joystick);
		}
	}

	public void NextController()
	{
		if (Rewired.ReInput.controllers.Joysticks.Count == 0)
			return;		//no pads available, so don't do anything!

		Rewired.Player player = Rewired.ReInput.players.GetPlayer((int)UIManager.ControlsSlider.value - 1);
		Rewired.Controller controller;

		// Stays -1 unless the player holds exactly one joystick, so the next one is global index
		// 0.
		int index = -1;
		if (player.controllers.Joysticks.Count == 1)
		{
			index = Rewired.ReInput.controllers.Joysticks.IndexOf(player.controllers.Joysticks[0]);
		}

		//if the index exceeds the number of controllers remaining, wrap around to the first one
		if (index + 1 < Rewired.ReInput.controllers.Joysticks.Count)
		{
			// Example: with three joysticks and the player on index 2, 3 is not below 3, so it
			// wraps to index 0.
			controller = Rewired.ReInput.controllers.Joysticks[index + 1];
		}
		else
		{
			controller = Rewired.ReInput.controllers.Joysticks[0];
		}

		SetControllerForPlayer(player, controller);

		UpdateWhichController(player);
	}

	public void PreviousController()
	{
		if (Rewired.ReInput.controllers.Joysticks.Count == 0)
			return;     //no pads available, so don't do anything!

		Rewired.Player player = Rewired.ReInput.players.GetPlayer((int)UIManager.ControlsSlider.value - 1);
		Rewired.Controller controller;

		// Starting at Count makes the previous joystick the last one when the player holds none or
		// several.
		int index = Rewired.ReInput.controllers.Joysticks.Count;
		if (player.controllers.Joysticks.Count == 1)
		{
			index = Rewired.ReInput.controllers.Joysticks.IndexOf(player.controllers.Joysticks[0]);
		}

		//if the index is 0, or less than 0, player wants to go backwards, so choose the joystick at the end of the array
		if (index - 1 >= 0)
		{
			controller = Rewired.ReInput.controllers.Joysticks[index - 1];
		}
		else
		{
			// Example: with three joysticks and the player on index 0, the index goes to -1, so
			// index 2 is chosen.
			controller = Rewired.ReInput.controllers.Joysticks[Rewired.ReInput.controllers.Joysticks.Count - 1];
		}

		SetControllerForPlayer(player, controller);

		UpdateWhichController(player);
	}

	public void SetControllerForPlayer(Rewired.Player player, Controller controller)
	{
		// Clearing first leaves the player with exactly one controller, the chosen one.
		player.controllers.ClearAllControllers();
		player.controllers.AddController(controller, false);
	}

	#region Change Keys
	public void ChangeKey(string key)
	{
		Player player = ReInput.players.GetPlayer((int)UIManager.ControlsSlider.value - 1);

		// Poll keeps this player, so moving the slider during polling does not change whose key is
		// bound.
		StartCoroutine(Poll(key, player));
	}

	/// <summary>
	/// Writes the key into every keyboard map the player has. Up and down edit action 0, left and
	/// right action 1. Each map must hold at least two button maps for that action: the first is
	/// taken as positive and the second as negative. The existing element map id is reused so the
	/// binding is replaced, not added.
	/// </summary>
	void ChangeKey(string key, ControllerPollingInfo cp, Player player)
	{
		IEnumerable<ControllerMap> maps = player.controllers.maps.GetAllMaps(ControllerType.Keyboard);
		foreach (ControllerMap map in maps)
		{
			int actionId;
			if(key == "up" || key == "down")
			{
				actionId = 0;		//user wants to adjust up and down, so actionId is '0'
			}
			else {
				actionId = 1;		//user wants to adjust left and right, so actionId is '1'
			}

			ActionElementMap[] elementMaps = map.GetButtonMapsWithAction(actionId);
			//check input, change the corresponding maps
			switch (key)
			{
				case "up":
					ActionElementMap elementMap = elementMaps[0];		//pick the first map found (positive input)
					map.ReplaceElementMap(ElementAssignment.KeyboardKeyAssignment(cp.keyboardKey, ModifierKeyFlags.None, actionId, Pole.Positive, elementMap.id));
					break;
				case "down":
					elementMap = elementMaps[1];	//pick the second map found (negative input)
					map.ReplaceElementMap(ElementAssignment.KeyboardKeyAssignment(cp.keyboardKey, ModifierKeyFlags.None, actionId, Pole.Negative, elementMap.id));
					break;
				case "right":
					elementMap = elementMaps[0];		//pick the first map found (positive input)
					map.ReplaceElementMap(ElementAssignment.KeyboardKeyAssignment(cp.keyboardKey, ModifierKeyFlags.None, actionId, Pole.Positive, elementMap.id));
					break;
				case "left":
					elementMap = elementMaps[1];	//pick the second map found (negative input)
					map.ReplaceElementMap(ElementAssignment.KeyboardKeyAssignment(cp.keyboardKey, ModifierKeyFlags.None, actionId, Pole.Negative, elementMap.id));
					break;
			}
     
		}
	}

	private void UpdateWhichKeys(Rewired.Player player)
	{
		// Positive and negative bindings of action 0 fill Up and Down, and those of any other
		// action fill Right and Left. With several maps, later ones overwrite the earlier labels.
		IEnumerable<ControllerMap> maps = player.controllers.maps.GetAllMaps(ControllerType.Keyboard);
		foreach (ControllerMap map in maps)
		{

			ActionElementMap[] elementMaps = map.GetButtonMaps();
			foreach (ActionElementMap elementMap in elementMaps)
			{
				if (elementMap.axisContribution == Pole.Positive)	//(Positive input)
				{
					if (elementMap.actionId == 0)
					{
						UIManager.KeyUp.GetComponentInChildren<Text>().text = Rewired.Keyboard.GetKeyName(elementMap.keyCode);
					}
					else
					{
						UIManager.KeyRight.GetComponentInChildren<Text>().text = Rewired.Keyboard.GetKeyName(elementMap.keyCode);
					}
				}
				else
				{						//(Negative input)
					if (elementMap.actionId == 0)
					{
						UIManager.KeyDown.GetComponentInChildren<Text>().text = Rewired.Keyboard.GetKeyName(elementMap.keyCode);
					}
					else
					{
						UIManager.KeyLeft.GetComponentInChildren<Text>().text = Rewired.Keyboard.GetKeyName(elementMap.keyCode);
					}
				}
			}
		}
	}

	private IEnumerator Poll(string key, Player player)
	{
		//start a new timer
		Stopwatch currentTime = new Stopwatch();
		currentTime.Start();

		// Locks the key buttons, sliders and back button while waiting, so no other rebind or
		// player change can start.
		ToggleAllInput(false);

		// The question mark marks which key is waiting. An unknown key string shows nothing but
		// still polls, and no binding changes.
		switch (key)
		{
			case "up":
				UIManager.KeyUp.GetComponentInChildren<Text>().text = "?";
				break;
			case "down":
				UIManager.KeyDown.GetComponentInChildren<Text>().text = "?";
				break;
			case "right":
				UIManager.KeyRight.GetComponentInChildren<Text>().text = "?";
				break;
			case "left":
				UIManager.KeyLeft.GetComponentInChildren<Text>().text = "?";
				break;
		}

		// Polls once per frame and gives up after five seconds of real time measured by the
		// stopwatch, whatever Time.timeScale is.
		while (currentTime.Elapsed < System.TimeSpan.FromSeconds(5))
		{
			ControllerPollingInfo KeyPressed = ReInput.controllers.Keyboard.PollForFirstKey();
			if (KeyPressed.keyboardKey != KeyCode.None)
			{
				currentTime.Stop();

				ChangeKey(key, KeyPressed, player);

				ToggleAllInput(true);

				UpdateWhichKeys(player);

				yield break;
			}
			else
			{
				yield return null;
			}
		}
		// On timeout the bindings stay as they were, and relabeling replaces the question mark.
		ToggleAllInput(true);

		UpdateWhichKeys(player);
	}

	private void ToggleAllInput(bool toggle)
	{
		if (toggle)
		{
			UIManager.KeyUp.interactable = true;
			UIManager.KeyDown.interactable = true;
			UIManager.KeyRight.interactable = true;
			UIManager.KeyLeft.interactable = true;

			// PlayerSlider stays locked while GameManager.isPlaying is true, so the player count
			// cannot change during a game.
			if (!GameManager.isPlaying)
				UIManager.PlayerSlider.interactable = true;
			UIManager.SelectedPlayerSlider.interactable = true;

			UIManager.ControllerButton.interactable = true;
			UIManager.BackButton.interactable = true;
		}
		else
		{
			UIManager.KeyUp.interactable = false;
			UIManager.KeyDown.interactable = false;
			UIManager.KeyRight.interactable = false;
			UIManager.KeyLeft.interactable = false;

			UIManager.PlayerSlider.interactable = false;
			UIManager.SelectedPlayerSlider.interactable = false;

			UIManager.ControllerButton.interactable = false;
			UIManager.BackButton.interactable = false;
		}
	}
	#endregion
	#endregion
}
