// Stand-in for the game engine: objects, components and their life cycle, run by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// A destroyed object reads as null, as in the engine.
		public static implicit operator bool(Object o) => o is not null && !o.destroyed;
		public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static void Destroy(Object obj, float t = 0f) => Engine.pending.Add((obj, Time.time + t));
		public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Engine.Copy(original, null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.SetActive(original.activeSelf);
			return copy;
		}
		// The copy keeps its local pose under the parent; the scripts pass false.
		public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays)
		{
			GameObject copy = Engine.Copy(original, parent);
			copy.SetActive(original.activeSelf);
			return copy;
		}
	}

	public class GameObject : Object
	{
		public int layer;
		public readonly Transform transform;
		internal bool active = true, kept, asset;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = Attach(new Transform());
			Engine.objects.Add(this);
		}

		public bool activeSelf => active;
		// Only objects of the running scene that are active up their parents get messages.
		internal bool Runs => !destroyed && active && (transform.parent ? transform.parent.gameObject.Runs : !asset);

		/// <summary>
		/// No OnDisable is sent when an object stops running, unlike Unity; only a start wakes the
		/// tree.
		/// </summary>
		public void SetActive(bool value)
		{
			bool ran = Runs;
			active = value;
			if (!ran && Runs)
				Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = Attach(new T());
			if (Runs && component is MonoBehaviour behaviour)
				behaviour.Wake();
			return component;
		}

		internal T Attach<T>(T component) where T : Component
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		/// <summary>
		/// Inactive children are searched too, where Unity's default skips objects that are not
		/// active.
		/// </summary>
		public T GetComponentInChildren<T>() where T : class => GetComponent<T>()
			?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

		/// <summary>
		/// A method that no behaviour has is skipped silently, where Unity's default logs an error
		/// for a message without a receiver.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
				behaviour.Call(methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
		public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? (transform.parent ? transform.parent.GetComponentInParent<T>() : null);
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: setting it sends neither OnEnable nor OnDisable, unlike Unity's property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		bool awake, started;
		readonly List<(IEnumerator routine, float at, int frame)> routines = new List<(IEnumerator, float, int)>();

		public void StartCoroutine(IEnumerator routine) => Step(routine);

		void Step(IEnumerator routine)
		{
			if (routine.MoveNext())
				routines.Add((routine, routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f, Engine.frame));
		}

		// Runs the coroutines that wait no more: not in the frame they yielded, nor before their time.
		internal void RunCoroutines()
		{
			foreach (var entry in routines.ToArray())
			{
				if (entry.frame == Engine.frame || entry.at > Time.time || !this || !gameObject.Runs)
					continue;
				routines.Remove(entry);
				Step(entry.routine);
			}
		}

		internal void Wake()
		{
			if (!awake)
			{
				awake = true;
				Call("Awake");
			}
			if (enabled)
				Call("OnEnable");
		}

		internal void Frame(string message)
		{
			if (!started)
			{
				started = true;
				Call("Start");
			}
			Call(message);
		}

		internal void Call(string methodName, object value = null)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null && this)
				method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length > 0 ? new[] { value } : null, null);
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation { }

	public class HideInInspector : Attribute { }

	public static class Time
	{
		public static float deltaTime, time, timeScale = 1f;
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application
	{
		// The scripts run as a built player, never in the editor.
		public static bool isEditor => false;
	}

	public enum KeyCode { None, A, D, I, J, K, L, S, W, UpArrow, DownArrow, RightArrow, LeftArrow, Keypad4, Keypad5, Keypad6, Keypad8 }
}
