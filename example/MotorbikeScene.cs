// The `motorbike` scene: a ground box and a bike as MotorbikeController expects it (Rigidbody,
// body box and engine AudioSource on the root, MainBody with the handlebar, the bikeFrontal and
// bikeBack axles with their wheels and the wheels' colliders, blank sounds), and an on-screen
// joystick at the lower left. `Crash` held on a frame switches the bike's CrashState, as a
// level's script would.
using System.Globalization;
using RALNEVAN.OneClickMotorbikeCreator;
using UnityEngine;

public class MotorbikeScene : ExampleScene
{
	public override string Name { get { return "motorbike"; } }

	public override void Build()
	{
		GameObject ground = new GameObject("Ground");
		ground.transform.position = new Vector3(0, -0.5f, 0);
		// The top face sits at y=0 (centre -0.5, height 1), and 4000 units along z give the bike a
		// long straight run.
		ground.AddComponent<BoxCollider>().size = new Vector3(20, 1, 4000);

		// The on-screen joystick: its area is its position and scale as fractions of the screen.
		GameObject joystick = new GameObject("Joystick");
		// Centred 15% across and 20% up the screen, 20% of it wide and 30% high.
		joystick.transform.position = new Vector3(0.15f, 0.2f, 0);
		joystick.transform.localScale = new Vector3(0.2f, 0.3f, 1);
		joystick.AddComponent<RALNEVAN.SpecialInput.RALNEVANNewJoystick>();

		GameObject bike = new GameObject("Motorbike");
		// Kept inactive while built: Unity defers Awake and OnEnable of components on an inactive
		// object, so MotorbikeController first runs at SetActive(true) below, with every part
		// already assigned.
		bike.SetActive(false);
		Rigidbody rigidbody = bike.AddComponent<Rigidbody>();
		rigidbody.mass = 250;
		rigidbody.drag = 0.05f;
		Sound(bike, "Engine", true);
		MotorbikeController controller = bike.AddComponent<MotorbikeController>();
		BoxCollider body = bike.AddComponent<BoxCollider>();
		body.center = new Vector3(0, 0.8f, 0);
		// The body box spans y 0.5 to 1.1 and z -0.8 to 0.8, between the two axles.
		body.size = new Vector3(0.4f, 0.6f, 1.6f);
		controller.MainBody = Part("MainBody", bike.transform, Vector3.zero);
		// The handlebar hangs under MainBody, not the root, so it follows MainBody's tilt; Report
		// reads its local yaw as the steering angle.
		controller.bikeSteer = Part("Handlebar", controller.MainBody, new Vector3(0, 1.1f, 0.7f));
		controller.bikeFrontal = Part("FrontAxle", bike.transform, new Vector3(0, 0.3f, 0.8f));
		controller.bikeBack = Part("BackAxle", bike.transform, new Vector3(0, 0.3f, -0.8f));
		// Each wheel sits at its axle's origin, 0.3 up; its box is 0.55 high, so its bottom clears
		// the ground by 0.3 - 0.275 = 0.025.
		controller.frontWheel = Wheel("FrontWheel", controller.bikeFrontal);
		controller.backWheel = Wheel("BackWheel", controller.bikeBack);
		// The crash and gear sounds play once, while the engine and turbo loop; Report counts the
		// one-shot plays and shows whether the turbo is playing.
		controller.crashingSound = Sound(Part("CrashSound", bike.transform, Vector3.zero).gameObject, "Crash", false);
		controller.turboSound = Sound(Part("TurboSound", bike.transform, Vector3.zero).gameObject, "Turbo", true);
		controller.gearChangeSound = Sound(Part("GearSound", bike.transform, Vector3.zero).gameObject, "Gear", false);
		bike.SetActive(true);
		bike.AddComponent<CrashSwitch>();
	}

	static Transform Part(string name, Transform parent, Vector3 local)
	{
		// The parent is set before the local position, so the offset is from the parent: Handlebar
		// at (0, 1.1, 0.7) lands 1.1 above MainBody.
		Transform t = new GameObject(name).transform;
		t.parent = parent;
		t.localPosition = local;
		return t;
	}

	static Transform Wheel(string name, Transform axle)
	{
		Transform t = Part(name, axle, Vector3.zero);
		t.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.55f, 0.55f);
		return t;
	}

	static AudioSource Sound(GameObject on, string clip, bool loop)
	{
		AudioSource s = on.AddComponent<AudioSource>();
		s.clip = new AudioClip { name = clip, length = 0.5f };
		s.loop = loop;
		return s;
	}

	/// <summary>The host's crash switch: a frame with `Crash` held flips CrashState.</summary>
	class CrashSwitch : MonoBehaviour
	{
		void Update()
		{
			// GetButtonDown is true only on the frame the button goes down, so holding Crash flips
			// CrashState once; a second press flips it back.
			if (Input.GetButtonDown("Crash")) GetComponent<MotorbikeController>().CrashState = !GetComponent<MotorbikeController>().CrashState;
		}
	}

	public override string Report()
	{
		GameObject bike = GameObject.Find("Motorbike");
		MotorbikeController c = bike.GetComponent<MotorbikeController>();
		AudioSource engine = bike.GetComponent<AudioSource>();
		return "Speed=" + F(c.Speed) + " Steer=" + F(c.Steer) + " z=" + F(bike.transform.position.z) +
			" front[" + Wheel(bike.transform.Find("WheelCollider0")) + "] back[" + Wheel(bike.transform.Find("WheelCollider1")) + "]" +
			" handlebar=" + F(Angle(c.bikeSteer.localEulerAngles.y)) + " wheelie=" + F(Angle(360 - c.MainBody.localEulerAngles.x)) +
			" pitch=" + F(engine.pitch) + " volume=" + F(engine.volume) +
			" gearSounds=" + Played(c.gearChangeSound) + " turbo=" + (c.turboSound.isPlaying ? "on" : "off") + " crashSounds=" + Played(c.crashingSound) +
			" grounded=" + c.GetIsGrounded() + " crashed=" + c.CrashState + " free=" + (bike.GetComponent<Rigidbody>().constraints == RigidbodyConstraints.None) + " camera=" + c.GetCameraUpdateAllowed() +
			" wheelColliders=" + bike.transform.Find("WheelCollider0").GetComponent<WheelCollider>().enabled + " wheelBoxes=" + c.frontWheel.GetComponent<Collider>().enabled;
	}

	static string Wheel(Transform t)
	{
		WheelCollider w = t.GetComponent<WheelCollider>();
		return "steer=" + F(w.steerAngle) + " motor=" + F(w.motorTorque) + " brake=" + F(w.brakeTorque) + " rpm=" + F(w.rpm);
	}

	static int Played(AudioSource s) { return s.played.Count; }
	/// <summary>
	/// Folds 0..360 into -180..180, so 350 becomes -10.
	/// </summary>
	static float Angle(float a) { return Mathf.DeltaAngle(0, a); }
	/// <summary>
	/// Adding 0f turns a negative zero into positive zero, so an exact -0 prints 0.0 rather than
	/// -0.0.
	/// </summary>
	static string F(float v) { return (v + 0f).ToString("F1", CultureInfo.InvariantCulture); }
}
