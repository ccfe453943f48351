// Replacement for the input plug-in: four players with their default keyboard maps, the keyboard
// and the pads as devices that the host drives, and the axes read from them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired.Interfaces { }

namespace Rewired
{
	public enum ControllerType { Keyboard, Joystick }
	public enum Pole { Positive, Negative }
	public enum ModifierKeyFlags { None }

	public static class ReInput
	{
		public static PlayerHelper players { get; private set; }
		public static ControllerHelper controllers { get; private set; }

		static ReInput() { Reset(); }

		// The host's call: default maps again, no key held, no pad plugged in.
		public static void Reset()
		{
			players = new PlayerHelper();
			controllers = new ControllerHelper();
		}

		public class PlayerHelper
		{
			readonly Player[] all = Enumerable.Range(0, 4).Select(id => new Player(id)).ToArray();

			public Player GetPlayer(int playerId) => all[playerId];
		}

		public class ControllerHelper
		{
			public readonly Keyboard Keyboard = new Keyboard();
			// The pads plugged in.
			public readonly List<Joystick> Joysticks = new List<Joystick>();
		}
	}

	public class Controller { }

	public class Joystick : Controller
	{
		public readonly string name;
		// The stick's axes, each from -1 to 1.
		public float horizontal, vertical;

		public Joystick(string name) { this.name = name; }
	}

	public class Keyboard : Controller
	{
		// The keys held now.
		public readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();

		public ControllerPollingInfo PollForFirstKey() => new ControllerPollingInfo { keyboardKey = heldKeys.FirstOrDefault() };

		public static string GetKeyName(KeyCode keyCode) => keyCode.ToString();
	}

	public struct ControllerPollingInfo
	{
		public KeyCode keyboardKey;
	}

	public class Player
	{
		static readonly string[] actions = { "Move Vertical", "Move Horizontal" };

		public readonly int id;
		public readonly ControllerHelper controllers;

		internal Player(int id)
		{
			this.id = id;
			controllers = new ControllerHelper(id);
			controllers.maps.LoadDefaultMaps(ControllerType.Keyboard);
		}

		// Held keys of the enabled keyboard maps plus the sticks of the assigned pads, clamped.
		public float GetAxis(string actionName)
		{
			int actionId = Array.IndexOf(actions, actionName);
			float value = controllers.maps.keyboardMaps.Where(m => m.enabled).SelectMany(m => m.elementMaps)
				.Where(e => e.actionId == actionId && ReInput.controllers.Keyboard.heldKeys.Contains(e.keyCode))
				.Sum(e => e.axisContribution == Pole.Positive ? 1f : -1f);
			value += controllers.Joysticks.Sum(j => actionId == 0 ? j.vertical : j.horizontal);
			return Math.Clamp(value, -1f, 1f);
		}

		public class ControllerHelper
		{
			public readonly List<Joystick> Joysticks = new List<Joystick>();
			public readonly MapHelper maps;

			internal ControllerHelper(int playerId) { maps = new MapHelper(playerId); }

			public int joystickCount => Joysticks.Count;

			public void ClearAllControllers() => Joysticks.Clear();

			/// <summary>
			/// The removeFromOtherPlayers flag is ignored and only a Joystick is kept, so one pad
			/// can sit with several players at once; Rewired takes the pad from the other players
			/// when the flag is true.
			/// </summary>
			public void AddController(Controller controller, bool removeFromOtherPlayers)
			{
				if (controller is Joystick joystick && !Joysticks.Contains(joystick))
					Joysticks.Add(joystick);
			}
		}

		public class MapHelper
		{
			// Up, down, right and left of each player's default keyboard map.
			static readonly KeyCode[][] layouts =
			{
				new[] { KeyCode.W, KeyCode.S, KeyCode.D, KeyCode.A },
				new[] { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.LeftArrow },
				new[] { KeyCode.I, KeyCode.K, KeyCode.L, KeyCode.J },
				new[] { KeyCode.Keypad8, KeyCode.Keypad5, KeyCode.Keypad6, KeyCode.Keypad4 },
			};

			readonly int playerId;
			internal readonly List<ControllerMap> keyboardMaps = new List<ControllerMap>();

			internal MapHelper(int playerId) { this.playerId = playerId; }

			public IEnumerable<ControllerMap> GetAllMaps(ControllerType controllerType) => controllerType == ControllerType.Keyboard ? keyboardMaps : Enumerable.Empty<ControllerMap>();

			public void LoadDefaultMaps(ControllerType controllerType)
			{
				ClearMaps(controllerType, false);
				if (controllerType == ControllerType.Keyboard)
					keyboardMaps.Add(new ControllerMap(layouts[playerId]));
			}

			public void SetAllMapsEnabled(bool state) => keyboardMaps.ForEach(m => m.enabled = state);

			/// <summary>
			/// userAssignableOnly is ignored, so every keyboard map is cleared; Rewired clears only
			/// the user-assignable maps when it is true.
			/// </summary>
			public void ClearMaps(ControllerType controllerType, bool userAssignableOnly)
			{
				if (controllerType == ControllerType.Keyboard)
					keyboardMaps.Clear();
			}
		}
	}

	public class ControllerMap
	{
		public bool enabled = true;
		internal readonly List<ActionElementMap> elementMaps;

		// Element i binds keys[i]: action 0 for the first two, action 1 for the others, positive first.
		internal ControllerMap(KeyCode[] keys)
		{
			elementMaps = keys.Select((key, i) => new ActionElementMap(i, i / 2, i % 2 == 0 ? Pole.Positive : Pole.Negative, key)).ToList();
		}

		public ActionElementMap[] GetButtonMaps() => elementMaps.ToArray();

		public ActionElementMap[] GetButtonMapsWithAction(int actionId) => elementMaps.Where(e => e.actionId == actionId).ToArray();

		// Replaces the element map that has the assignment's id; false when there is none.
		public bool ReplaceElementMap(ElementAssignment elementAssignment)
		{
			int index = elementMaps.FindIndex(e => e.id == elementAssignment.elementMap.id);
			if (index < 0)
				return false;
			elementMaps[index] = elementAssignment.elementMap;
			return true;
		}
	}

	public class ActionElementMap
	{
		public readonly int id, actionId;
		public readonly Pole axisContribution;
		public readonly KeyCode keyCode;

		internal ActionElementMap(int id, int actionId, Pole axisContribution, KeyCode keyCode)
		{
			this.id = id;
			this.actionId = actionId;
			this.axisContribution = axisContribution;
			this.keyCode = keyCode;
		}
	}

	public struct ElementAssignment
	{
		internal ActionElementMap elementMap;

		public static ElementAssignment KeyboardKeyAssignment(KeyCode keyboardKey, ModifierKeyFlags modifierKeyFlags, int actionId, Pole axisContribution, int elementMapId)
		{
			return new ElementAssignment { elementMap = new ActionElementMap(elementMapId, actionId, axisContribution, keyboardKey) };
		}
	}
}
