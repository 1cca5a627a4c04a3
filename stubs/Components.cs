// Stand-in for the Unity engine's rendering, camera, sound and body components, plainly: they hold
// what the scripts set and read; nothing is drawn or heard. Not the engine's code.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
	public partial class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Vector2[] uv2 = new Vector2[0];
	}

	public partial class Material : Object
	{
		public Color color = Color.white;
		public Material() { }
		public Material(Material source) { color = source.color; name = source.name; }
	}

	public partial class Renderer : Component
	{
		public bool enabled = true;
		public bool receiveShadows = true;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		public Material sharedMaterial;
		bool ownMaterial;

		/// <summary>This renderer's own copy of its material, made on first use, as in the engine.</summary>
		public Material material
		{
			get
			{
				if (!ownMaterial || !sharedMaterial) sharedMaterial = sharedMaterial ? new Material(sharedMaterial) : new Material();
				ownMaterial = true;
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}

		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public partial class MeshRenderer : Renderer { }

	public partial class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public partial class Camera : Behaviour
	{
		public float fieldOfView = 60;

		/// <summary>The ray from the camera through a screen point in pixels (perspective, vertical
		/// field of view).</summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			float tan = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), aspect = (float)Screen.width / Screen.height;
			Vector3 local = new Vector3((p.x / Screen.width * 2 - 1) * tan * aspect, (p.y / Screen.height * 2 - 1) * tan, 1);
			return new Ray(transform.position, transform.rotation * local);
		}

		/// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.Objects())
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
				return null;
			}
		}
	}

	public partial class AudioClip : Object
	{
		public float length = 1;
	}

	public partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		float playingUntil = -1;

		/// <summary>The clips started so far, for the host to read what was heard.</summary>
		public readonly List<AudioClip> played = new List<AudioClip>();

		public bool isPlaying { get { return playingUntil >= 0 && (loop || Time.time < playingUntil); } }
		public void Play() { Begin(clip); }
		public void Stop() { playingUntil = -1; }
		public void PlayOneShot(AudioClip c) { Begin(c); }
		public void PlayOneShot(AudioClip c, float volumeScale) { Begin(c); }

		void Begin(AudioClip c)
		{
			if (c) played.Add(c);
			playingUntil = Time.time + (c ? c.length : 0);
		}
	}

	public partial class Rigidbody : Component
	{
		public float mass = 1;
		public bool isKinematic;
		public bool useGravity = true;
	}

	public partial class CharacterJoint : Component
	{
		public bool enableProjection;
	}
}
