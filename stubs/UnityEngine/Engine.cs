// Stand-in for the game engine: the host's calls (frames, scenes, prefabs, clearing) and the copy
// that Instantiate makes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(Object obj, float at)> pending = new List<(Object, float)>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static int frame;

		public static void AddScene(string name, Action build) => scenes[name] = build;

		// Takes a built hierarchy out of the running scene: it gets no messages and survives scene loads.
		public static GameObject MakePrefab(GameObject root)
		{
			root.asset = true;
			return root;
		}

		public static void Clear()
		{
			objects.Clear();
			pending.Clear();
			scenes.Clear();
			SceneManager.sceneLoaded = null;
			Time.time = Time.deltaTime = 0f;
			Time.timeScale = 1f;
			frame = 0;
		}

		// One frame: FixedUpdate, Update, coroutines, then the destroys that are due.
		public static void RunFrame(float seconds)
		{
			frame++;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			// FixedUpdate is sent once per frame whatever its length, where Unity runs it on a
			// fixed timestep, zero or several times per frame.
			foreach (string message in new[] { "FixedUpdate", "Update", null })
				foreach (MonoBehaviour behaviour in objects.Where(o => o.Runs).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
				{
					if (!behaviour || !behaviour.enabled || !behaviour.gameObject.Runs)
						continue;
					if (message == null)
						behaviour.RunCoroutines();
					else
						behaviour.Frame(message);
				}
			foreach (var entry in pending.Where(p => p.at <= Time.time).ToList())
			{
				pending.Remove(entry);
				DestroyNow(entry.obj);
			}
		}

		internal static void Unload()
		{
			foreach (GameObject root in objects.Where(o => !o.transform.parent && !o.kept && !o.asset).ToList())
				DestroyNow(root);
		}

		static void DestroyNow(Object obj)
		{
			if (!obj)
				return;
			if (obj is GameObject gameObject)
			{
				foreach (Transform child in gameObject.transform.children.ToList())
					DestroyNow(child.gameObject);
				gameObject.components.ForEach(c => c.destroyed = true);
				gameObject.transform.parent?.children.Remove(gameObject.transform);
				objects.Remove(gameObject);
			}
			else
				((Component)obj).gameObject.components.Remove((Component)obj);
			obj.destroyed = true;
		}

		// Awake and OnEnable down an object that has just started to run.
		internal static void Wake(GameObject gameObject)
		{
			foreach (MonoBehaviour behaviour in gameObject.GetComponents<MonoBehaviour>())
				behaviour.Wake();
			foreach (Transform child in gameObject.transform.children.ToList())
				if (child.gameObject.activeSelf)
					Wake(child.gameObject);
		}

		// New objects and components, public fields copied, references into the copy pointed at it.
		internal static GameObject Copy(GameObject original, Transform parent)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, parent, map);
			copy.name = original.name + "(Clone)";
			copy.active = false;
			foreach (var pair in map)
				if (pair.Key is Component component and not Transform)
					CopyFields(component, pair.Value, map);
			return copy;
		}

		static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name) { layer = original.layer, active = original.activeSelf };
			copy.transform.SetParent(parent, false);
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (Component component in original.components)
				if (component is not Transform)
					map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
			foreach (Transform child in original.transform.children)
				CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			// Only public fields are copied; Unity's Instantiate also copies private fields marked
			// SerializeField.
			for (Type type = source.GetType(); type != typeof(Component) && type != typeof(object); type = type.BaseType)
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					field.SetValue(target, CopyValue(field.GetValue(source), map));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object obj)
				return map.TryGetValue(obj, out Object copy) ? copy : obj;
			if (value is Array array)
			{
				array = (Array)array.Clone();
				for (int i = 0; i < array.Length; i++)
					array.SetValue(CopyValue(array.GetValue(i), map), i);
				return array;
			}
			// Serializable classes of the game, such as AxleInfo, are copied as values.
			if (value != null && value.GetType().Assembly == typeof(Object).Assembly && Attribute.IsDefined(value.GetType(), typeof(SerializableAttribute)))
			{
				object copy = Activator.CreateInstance(value.GetType());
				CopyFields(value, copy, map);
				return copy;
			}
			// Lists and other reference values are returned as they are, so a copy shares a List
			// with its original, whereas Unity gives the copy its own serialized list.
			return value;
		}
	}
}
