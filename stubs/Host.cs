// Stand-in for the Unity engine's player loop, time, log, input, screen and scene loading, plainly.
// Host is not engine API: it is how the example and the tests play the host's part (run frames,
// feed input, register scenes). Not the engine's code.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class Host
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
		static readonly Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int, Action)>();
		static string pendingScene;
		static float fixedTime;

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static GameObject[] Objects()
		{
			objects.RemoveAll(o => o.destroyed);
			return objects.ToArray();
		}

		internal static void ScheduleDestroy(Object obj, float t) { destroys.Add((obj, t > 0 ? Time.time + t : -1)); }

		/// <summary>Registers a scene's builder under its build index and name.</summary>
		public static void AddScene(int index, string name, Action build) { scenes[name] = (index, build); }

		public static IEnumerable<string> SceneNames() { return scenes.Keys; }

		internal static string SceneName(int index)
		{
			foreach (KeyValuePair<string, (int index, Action build)> s in scenes) if (s.Value.index == index) return s.Key;
			throw new ArgumentException("Scene " + index + " is not registered");
		}

		internal static void RequestLoad(string name) { pendingScene = name; }

		/// <summary>Destroys every root not kept by DontDestroyOnLoad, then builds the scene.</summary>
		public static void Load(string name)
		{
			if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene " + name + " is not registered");
			foreach (GameObject go in Objects())
				if (go.transform.parent == null && !go.keptOnLoad) go.DestroyNow();
			SceneManager.active = new Scene { name = name, buildIndex = scenes[name].index };
			Time.timeSinceLevelLoad = 0;
			scenes[name].build();
		}

		/// <summary>Destroys everything and sets time and input back, for a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in Objects()) if (go.transform.parent == null) go.DestroyNow();
			objects.Clear();
			destroys.Clear();
			pendingScene = null;
			fixedTime = 0;
			Time.time = Time.timeSinceLevelLoad = Time.deltaTimeValue = 0;
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02f;
			// Time.frameCount goes on: scripts' statics outlive a reset, and a frame number seen
			// before it must not come again.
			Input.SetFrame(new string[0], new Dictionary<string, float>(), Vector3.zero);
			Input.SetFrame(new string[0], new Dictionary<string, float>(), Vector3.zero);
			Debug.Messages.Clear();
		}

		/// <summary>Runs one frame of dt seconds: Start, FixedUpdate and physics, Update, LateUpdate,
		/// due destroys and a requested scene load.</summary>
		public static void Frame(float dt)
		{
			Time.unscaledDeltaTime = dt;
			Time.deltaTimeValue = dt * Time.timeScale;
			Time.time += Time.deltaTimeValue;
			Time.timeSinceLevelLoad += Time.deltaTimeValue;
			Time.frameCount++;
			Call("Start", true);
			fixedTime += Time.deltaTimeValue;
			while (Time.fixedDeltaTime > 0 && fixedTime >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedTime -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Call("FixedUpdate", false);
				Physics.Step();
				Time.inFixedStep = false;
			}
			Call("Update", false);
			Call("LateUpdate", false);
			foreach ((Object obj, float due) d in destroys.ToArray())
				if (d.due < 0 || Time.time >= d.due)
				{
					destroys.Remove(d);
					if (d.obj) d.obj.DestroyNow();
				}
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				Load(name);
			}
		}

		static void Call(string message, bool starting)
		{
			foreach (GameObject go in Objects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is Behaviour b) || !b.enabled || c.destroyed || !go.activeInHierarchy) continue;
					if (!c.started && (starting || message == "Update"))
					{
						c.started = true;
						c.Send("Start");
					}
					if (!starting && c.started && !c.destroyed && b.enabled) c.Send(message);
				}
			}
		}
	}

	public static partial class Time
	{
		internal static float deltaTimeValue;
		internal static bool inFixedStep;
		public static float time;
		public static float timeSinceLevelLoad;
		public static float unscaledDeltaTime;
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount;
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : deltaTimeValue; } }
	}

	public static partial class Debug
	{
		/// <summary>What was logged since the last Host.Reset (the host's reading of the console).</summary>
		public static readonly List<string> Messages = new List<string>();

		public static void Log(object message)
		{
			Messages.Add(message + "");
			Console.Error.WriteLine("log: " + message);
		}

		public static void LogWarning(object message) { Log(message); }
		public static void LogError(object message) { Log(message); }
		public static void LogException(Exception e) { Log(e.ToString()); }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, LeftShift, RightShift, LeftControl, RightControl,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0, Mouse1, Mouse2
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public partial struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static partial class Input
	{
		static HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static List<Touch> touchList = new List<Touch>();
		public static Vector3 mousePosition;

		/// <summary>The host's input for the next frame: the key, button and mouse-button names held
		/// ("Escape", "Action", "Mouse0"), the axes, the mouse position and the touches.</summary>
		public static void SetFrame(IEnumerable<string> names, IDictionary<string, float> axisValues, Vector3 mouse, IEnumerable<Touch> touches = null)
		{
			before = held;
			held = new HashSet<string>(names);
			axes = new Dictionary<string, float>(axisValues);
			touchList = touches == null ? new List<Touch>() : new List<Touch>(touches);
			// The engine's simulated mouse moves to the first touch while one is held.
			mousePosition = touchList.Count > 0 ? (Vector3)touchList[0].position : mouse;
		}

		public static bool GetKey(KeyCode k) { return held.Contains(k.ToString()); }
		public static bool GetKeyDown(KeyCode k) { return held.Contains(k.ToString()) && !before.Contains(k.ToString()); }
		public static bool GetKeyUp(KeyCode k) { return !held.Contains(k.ToString()) && before.Contains(k.ToString()); }
		public static bool GetButton(string n) { return held.Contains(n); }
		public static bool GetButtonDown(string n) { return held.Contains(n) && !before.Contains(n); }
		public static bool GetButtonUp(string n) { return !held.Contains(n) && before.Contains(n); }
		public static float GetAxis(string n) { return axes.TryGetValue(n, out float v) ? v : 0; }
		public static float GetAxisRaw(string n) { return GetAxis(n); }
		// A touch holds the left button too, as the engine simulates the mouse with touches.
		public static bool GetMouseButton(int i) { return GetKey(KeyCode.Mouse0 + i) || (i == 0 && touchList.Count > 0); }
		public static bool GetMouseButtonDown(int i) { return GetKeyDown(KeyCode.Mouse0 + i); }
		public static bool GetMouseButtonUp(int i) { return GetKeyUp(KeyCode.Mouse0 + i); }
		public static int touchCount { get { return touchList.Count; } }
		public static Touch GetTouch(int i) { return touchList[i]; }
		public static Touch[] touches { get { return touchList.ToArray(); } }
	}

	public static partial class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}
}

namespace UnityEngine.SceneManagement
{
	public partial struct Scene
	{
		public string name;
		public int buildIndex;
	}

	public static partial class SceneManager
	{
		internal static Scene active;
		public static Scene GetActiveScene() { return active; }
		/// <summary>Loads at the end of the frame, as the engine does.</summary>
		public static void LoadScene(string name) { Host.RequestLoad(name); }
		public static void LoadScene(int index) { Host.RequestLoad(Host.SceneName(index)); }
	}
}
