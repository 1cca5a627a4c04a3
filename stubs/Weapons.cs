// Stand-in for the Unity engine's parts the first-person weapon pack calls, plainly: character
// controller, lights, legacy animation, animator, navigation agent, cursor, gyroscope, gravity,
// player preferences. Nothing is drawn or simulated beyond what is said. Not the engine's code.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public partial class Texture : Object { }

	public partial class Material
	{
		public Texture mainTexture;
	}

	public partial class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public enum LightShadows { None, Hard, Soft }

	public partial class Light : Behaviour
	{
		public float intensity = 1;
		public LightShadows shadows;
	}

	public partial class AudioSource
	{
		/// <summary>Plays the clip from a new object at position, removed once the clip is over.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			go.AddComponent<AudioSource>().PlayOneShot(clip);
			Destroy(go, clip.length);
		}
	}

	public static partial class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
	}

	/// <summary>A box of 2 radius by height by 2 radius around center.</summary>
	public partial class CharacterController : Collider
	{
		public Vector3 center;
		public float height = 2;
		public float radius = 0.5f;
		public bool isGrounded { get; private set; }

		internal override Bounds LocalBox() { return new Bounds(center, new Vector3(2 * radius, height, 2 * radius)); }

		/// <summary>Moves by motion one axis at a time, y first; a solid collider outside this
		/// object's hierarchy stops it where they meet. Grounded when a move down was stopped.</summary>
		public void Move(Vector3 motion)
		{
			isGrounded = false;
			Vector3[] axes = { Vector3.up, Vector3.forward, Vector3.right };
			foreach (Vector3 axis in axes)
			{
				float m = Vector3.Dot(motion, axis);
				if (m == 0) continue;
				transform.position += m * axis;
				foreach (Collider c in Physics.Colliders())
				{
					if (c.isTrigger || Own(c.transform) || !Overlap(bounds, c.bounds)) continue;
					Bounds me = bounds, o = c.bounds;
					transform.position += axis * (m > 0 ? Vector3.Dot(o.min - me.max, axis) : Vector3.Dot(o.max - me.min, axis));
					if (axis == Vector3.up && m < 0) isGrounded = true;
				}
			}
		}

		bool Own(Transform t)
		{
			for (; t; t = t.parent) if (t == transform) return true;
			return false;
		}

		// Boxes that only touch (within a skin of 0.0001) do not overlap.
		static bool Overlap(Bounds a, Bounds b)
		{
			const float s = 1e-4f;
			return a.min.x < b.max.x - s && a.max.x > b.min.x + s && a.min.y < b.max.y - s && a.max.y > b.min.y + s && a.min.z < b.max.z - s && a.max.z > b.min.z + s;
		}
	}

	public partial class AnimationClip : Object
	{
		public float length;
	}

	/// <summary>A clip's playing state; its time runs with game time times speed.</summary>
	public partial class AnimationState
	{
		internal AnimationClip clip;
		internal bool playing;
		float start, timeAtStart, speedValue = 1;

		float time { get { return timeAtStart + (Time.time - start) * speedValue; } }
		internal bool Playing { get { return playing && time < clip.length; } }

		public float speed
		{
			get { return speedValue; }
			set { timeAtStart = time; start = Time.time; speedValue = value; }
		}

		internal void Begin() { playing = true; timeAtStart = 0; start = Time.time; }
	}

	/// <summary>Legacy animation: named clips, one playing at a time, each once through.</summary>
	public partial class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState { clip = clip }; }
		public AnimationState this[string name] { get { return states.TryGetValue(name, out AnimationState s) ? s : null; } }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in states.Values) if (s.Playing) return true;
				return false;
			}
		}

		public bool IsPlaying(string name) { return this[name] != null && this[name].Playing; }

		/// <summary>Plays the clip from its start and stops the others; a clip already playing goes
		/// on without rewinding.</summary>
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			foreach (AnimationState o in states.Values) if (o != s) o.playing = false;
			if (!s.Playing) s.Begin();
			return true;
		}

		public void Stop() { foreach (AnimationState s in states.Values) s.playing = false; }
		public void Stop(string name) { if (this[name] != null) this[name].playing = false; }
	}

	public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }

	public partial struct AnimatorStateInfo
	{
		internal string name;
		/// <summary>Loops done, with the fraction of the current one (states last one second here).</summary>
		public float normalizedTime;
		public bool IsName(string n) { return name == n; }
	}

	/// <summary>Plays a named state per layer; fades are done at once.</summary>
	public partial class Animator : Behaviour
	{
		public bool applyRootMotion = true;
		public float speed = 1;
		public AnimatorCullingMode cullingMode;
		Dictionary<int, AnimatorStateInfo> layers = new Dictionary<int, AnimatorStateInfo>();
		Dictionary<int, float> starts = new Dictionary<int, float>();

		/// <summary>A state already playing on the layer goes on.</summary>
		public void Play(string stateName, int layer)
		{
			if (layers.TryGetValue(layer, out AnimatorStateInfo s) && s.name == stateName) return;
			layers[layer] = new AnimatorStateInfo { name = stateName };
			starts[layer] = Time.time;
		}

		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer); }
		public bool IsInTransition(int layer) { return false; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			if (!layers.TryGetValue(layer, out AnimatorStateInfo s)) return s;
			s.normalizedTime = (Time.time - starts[layer]) * speed;
			return s;
		}
	}

	public partial class NavMeshAgent : Behaviour
	{
		public float stoppingDistance;
		public float baseOffset;
		public float speed = 3.5f;
		public bool updateRotation = true;
		public bool isStopped;
		public bool hasPath;
		public Vector3 destination;
		public Vector3 velocity;

		public bool SetDestination(Vector3 target) { destination = target; hasPath = true; return true; }
		public void Resume() { isStopped = false; }
		public void ResetPath() { hasPath = false; }
	}

	public partial class NavMeshObstacle : Behaviour { }

	public enum CursorLockMode { None, Locked, Confined }

	public static partial class Cursor
	{
		public static bool visible = true;
		public static CursorLockMode lockState;
	}

	public partial class Gyroscope
	{
		public bool enabled;
		public Vector3 rotationRateUnbiased;
	}

	public static partial class Input
	{
		public static Gyroscope gyro { get; } = new Gyroscope();
	}

	public static partial class Application
	{
		/// <summary>Where saved data goes: beside the running program, so each program (the example,
		/// the tests) and each checkout keeps its own.</summary>
		public static string persistentDataPath = Path.Combine(System.AppContext.BaseDirectory, "persistentData");
	}

	/// <summary>Values kept in memory, read from and written (by Save) to a file under
	/// Application.persistentDataPath.</summary>
	public static partial class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
						if (line.IndexOf('\t') > 0) values[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return Values.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
		public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> p in Values) lines.Add(p.Key + "\t" + p.Value);
			File.WriteAllLines(FilePath, lines);
		}
	}
}
