// Stand-in for the Unity player, the host program that runs a scene: it keeps the scene's objects,
// runs frames of 1/60 s (Start, FixedUpdate, Update, coroutines, particles, audio, OnGUI, destroys),
// and stands in for the phone's screen and hands: typed commands give the touches, keys, GUI presses
// and keyboard text, and `look` prints what the screen shows. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
	public static class Player
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> callbacks = new Dictionary<string, MethodInfo>();
		internal static List<string> drawn = new List<string>();
		internal static string pressed;
		static double fixedTime;

		// Where the stand-ins print their events and `look` its lines.
		public static TextWriter Output = Console.Out;

		internal static void Print(string line)
		{
			Output.WriteLine(line);
		}

		// Keeps a GameObject out of the scene: it never updates and no ray hits it.
		public static GameObject Prefab(GameObject obj)
		{
			obj.inScene = false;
			return obj;
		}

		// An empty scene and engine, as at a new start of the app.
		public static void Reset()
		{
			scene.Clear();
			coroutines.Clear();
			destroys.Clear();
			drawn = new List<string>();
			pressed = null;
			fixedTime = 0;
			Time.timeScale = 1;
			Input.touchList.Clear();
			Input.keysDown.Clear();
			TouchScreenKeyboard.current = null;
			PlayerPrefs.Reset();
			Social.Active = null;
			PlayGamesPlatform.Instance = new PlayGamesPlatform();
		}

		internal static List<T> Live<T>() where T : Component
		{
			return scene.ToArray().Where(o => o.activeInHierarchy).SelectMany(o => o.components.ToArray()).OfType<T>()
				.Where(c => !c.destroyed && !(c is Behaviour b && !b.enabled)).ToList();
		}

		static bool Runs(MonoBehaviour behaviour)
		{
			return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroys.Add(new KeyValuePair<Object, float>(obj, delay));
		}

		public static void Frame()
		{
			foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
			{
				if (!behaviour.started && Runs(behaviour))
				{
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			}
			for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime - 1e-6; fixedTime -= Time.fixedDeltaTime)
			{
				Each("FixedUpdate");
			}
			Each("Update");
			// Every live coroutine moves on one step each frame, whatever it yielded. A yielded
			// WaitForSeconds or other wait is never read here, unlike Unity, which holds the
			// coroutine until the wait is over.
			foreach (KeyValuePair<MonoBehaviour, IEnumerator> routine in coroutines.ToArray())
			{
				// A coroutine is dropped as soon as its behaviour is disabled. Unity instead keeps
				// coroutines running through enabled = false and stops them only when the object
				// is deactivated or destroyed.
				if (!Runs(routine.Key) || !Resume(routine))
				{
					coroutines.Remove(routine);
				}
			}
			foreach (ParticleSystem particles in Live<ParticleSystem>())
			{
				particles.Simulate(Time.deltaTime);
			}
			foreach (AudioSource source in Live<AudioSource>())
			{
				source.Advance(Time.frameTime);
			}
			drawn = new List<string>();
			Each("OnGUI");
			pressed = null;
			KeyValuePair<Object, float>[] pending = destroys.ToArray();
			destroys.Clear();
			foreach (KeyValuePair<Object, float> entry in pending)
			{
				float left = entry.Value - Time.deltaTime;
				if (left <= 1e-5f)
				{
					DestroyNow(entry.Key);
				}
				else
				{
					destroys.Add(new KeyValuePair<Object, float>(entry.Key, left));
				}
			}
			Input.touchList.Clear();
			Input.keysDown.Clear();
		}

		static void Each(string method, params object[] args)
		{
			foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
			{
				if (behaviour.started && Runs(behaviour))
				{
					Call(behaviour, method, args);
				}
			}
		}

		// Callbacks are found by name, private ones and those of base classes included.
		static void Call(MonoBehaviour behaviour, string method, params object[] args)
		{
			Type type = behaviour.GetType();
			MethodInfo found;
			if (!callbacks.TryGetValue(type.FullName + "." + method, out found))
			{
				for (Type t = type; t != null && found == null; t = t.BaseType)
				{
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == method);
				}
				callbacks[type.FullName + "." + method] = found;
			}
			if (found != null)
			{
				try
				{
					found.Invoke(behaviour, found.GetParameters().Length == 0 ? null : args);
				}
				catch (TargetInvocationException e)
				{
					Print("error: " + type.Name + "." + method + ": " + e.InnerException.Message);
				}
			}
		}

		static bool Resume(KeyValuePair<MonoBehaviour, IEnumerator> routine)
		{
			try
			{
				return routine.Value.MoveNext();
			}
			catch (Exception e)
			{
				Print("error: " + routine.Key.GetType().Name + " coroutine: " + e.Message);
				return false;
			}
		}

		// Destroying a GameObject destroys its children and components; a component goes alone.
		static void DestroyNow(Object obj)
		{
			GameObject gameObject = obj as GameObject;
			Component component = obj as Component;
			if (gameObject != null)
			{
				for (int i = gameObject.transform.childCount - 1; i >= 0; i--)
				{
					DestroyNow(gameObject.transform.GetChild(i).gameObject);
				}
				gameObject.transform.parent = null;
				gameObject.components.ForEach(c => c.destroyed = true);
				scene.Remove(gameObject);
			}
			else if (component != null)
			{
				component.gameObject.components.Remove(component);
			}
			obj.destroyed = true;
		}

		// Reads one command a line until the end of input or `quit`.
		public static void Run(TextReader input)
		{
			for (string line = input.ReadLine(); line != null && line.Trim() != "quit"; line = input.ReadLine())
			{
				try
				{
					Execute(line.Trim());
				}
				catch (Exception e)
				{
					Print("error: " + line.Trim() + ": " + e.Message);
				}
			}
		}

		// Runs one command, and with it at least one frame.
		public static void Execute(string command)
		{
			string[] words = command.Split(new[] { ' ' }, 2);
			string argument = words.Length > 1 ? words[1] : string.Empty;
			float[] numbers = Numbers(argument);
			switch (words[0])
			{
				case "wait":
					for (int i = (int)Math.Round(numbers[0] * 60); i > 1; i--)
					{
						Frame();
					}
					break;
				case "tap":
					if (numbers.Length == 2)
					{
						Touch(TouchPhase.Began, numbers[0], numbers[1], 0);
					}
					else
					{
						Collider target = Live<Collider>().Find(c => c.name == argument);
						if (target == null)
						{
							throw new ArgumentException("nothing to tap named " + argument);
						}
						Vector3 point = Camera.main.WorldToScreenPoint(target.transform.position);
						Touch(TouchPhase.Began, point.x, point.y, 0);
					}
					break;
				case "drag":
					Touch(TouchPhase.Moved, numbers[0], numbers[1], numbers[2]);
					break;
				case "key":
					Input.keysDown.Add((KeyCode)Enum.Parse(typeof(KeyCode), argument, true));
					break;
				case "press":
					pressed = argument;
					break;
				case "type":
					TouchScreenKeyboard keyboard = TouchScreenKeyboard.current;
					if (keyboard == null || !keyboard.active || keyboard.done)
					{
						throw new InvalidOperationException("no keyboard is open");
					}
					keyboard.text = argument;
					Frame();
					keyboard.done = true;
					break;
				case "pause":
				case "resume":
					foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
					{
						Call(behaviour, "OnApplicationPause", words[0] == "pause");
					}
					break;
				case "look":
					Frame();
					Look();
					return;
				default:
					throw new ArgumentException("unknown command");
			}
			Frame();
		}

		static float[] Numbers(string text)
		{
			float[] numbers = new float[0];
			try
			{
				numbers = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
			}
			catch (FormatException)
			{
			}
			return numbers;
		}

		static void Touch(TouchPhase phase, float x, float y, float deltaY)
		{
			Input.touchList.Add(new Touch { phase = phase, position = new Vector2(x, y), deltaPosition = new Vector2(0, deltaY) });
		}

		static void Look()
		{
			Camera camera = Camera.main;
			foreach (GameObject obj in scene.ToArray().Where(o => o.activeInHierarchy))
			{
				Vector3 point = camera.WorldToScreenPoint(obj.transform.position);
				TextMesh text = obj.GetComponent<TextMesh>();
				GUIText label = obj.GetComponent<GUIText>();
				if (text != null)
				{
					Print(Format("text \"{0}\" at ({1:0},{2:0}) alpha {3:0.00}", text.text, point.x, point.y, text.color.a));
				}
				if (label != null && label.enabled)
				{
					Vector3 place = obj.transform.position;
					Print(Format("text \"{0}\" at ({1:0},{2:0}) alpha {3:0.00}", label.text, place.x * Screen.width, place.y * Screen.height, label.color.a));
				}
				Renderer renderer = obj.renderer;
				Texture texture = renderer == null ? null : renderer.material.mainTexture;
				string art = texture == null ? "" : " texture " + texture.name;
				if (obj.collider != null)
				{
					Print(Format("object {0} at ({1:0},{2:0}){3}", obj.name, point.x, point.y, art));
				}
				else if (text == null && renderer != null && renderer.enabled)
				{
					Print(Format("shape {0} at ({1:0},{2:0}){3}", obj.name, point.x, point.y, art));
				}
			}
			drawn.ForEach(Print);
			foreach (AudioSource source in Live<AudioSource>().Where(s => s.clip != null))
			{
				Print(Format("audio {0} {1:0.0}/{2:0.0} s {3}", source.clip.name, source.time, source.clip.length, source.isPlaying ? "playing" : source.time > 0 ? "paused" : "stopped"));
			}
		}

		static string Format(string format, params object[] args)
		{
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}
	}
}
