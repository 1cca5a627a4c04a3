// Stand-in for the Unity engine's wheel colliders and the body members a vehicle uses, plainly:
// a wheel looks down for ground within its radius and suspension; each fixed step the torques of
// the grounded wheels push their body along its forward and then roll at the body's speed, and a
// wheel in the air spins by its own torques. Nothing else of a body is simulated. Not the
// engine's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RigidbodyConstraints { None = 0, FreezeRotationZ = 64 }

	public partial class Rigidbody
	{
		public Vector3 velocity;
		public Vector3 centerOfMass;
		public float drag;
		public float angularDrag;
		public RigidbodyConstraints constraints;
		internal Vector3 force;

		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void MoveRotation(Quaternion q) { transform.rotation = q; }
		/// <summary>A force for the next fixed step.</summary>
		public void AddForce(float x, float y, float z) { force += new Vector3(x, y, z); }
	}

	public partial struct JointSpring
	{
		public float spring;
		public float damper;
	}

	public partial struct WheelFrictionCurve
	{
		public float extremumSlip;
		public float asymptoteSlip;
		public float asymptoteValue;
		public float stiffness;
	}

	public partial struct WheelHit
	{
		public Vector3 point;
	}

	/// <summary>Touches the ground only through its ray, so it is not one of the physics' boxes.</summary>
	public partial class WheelCollider : Component
	{
		public bool enabled = true;
		public float motorTorque;
		public float brakeTorque;
		public float steerAngle;
		public float rpm;
		public float radius = 0.5f;
		public float mass = 20;
		public float suspensionDistance = 0.3f;
		public JointSpring suspensionSpring;
		public WheelFrictionCurve forwardFriction;
		public WheelFrictionCurve sidewaysFriction;

		/// <summary>The ground under the wheel, looking down within its radius and suspension.</summary>
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = default(WheelHit);
			if (!enabled || !gameObject.activeInHierarchy || !Physics.Raycast(transform.position, -transform.up, out RaycastHit r, radius + suspensionDistance)) return false;
			hit.point = r.point;
			return true;
		}

		const float ToRPM = 60 / (2 * Mathf.PI);

		/// <summary>One fixed step of every enabled wheel and the body it sits under.</summary>
		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			Dictionary<Rigidbody, List<WheelCollider>> grounded = new Dictionary<Rigidbody, List<WheelCollider>>();
			foreach (GameObject go in Host.Objects())
				foreach (Component c in go.components)
				{
					if (!(c is WheelCollider w) || !w.enabled || !go.activeInHierarchy) continue;
					Rigidbody body = null;
					for (Transform t = go.transform; t && !body; t = t.parent) body = t.GetComponent<Rigidbody>();
					if (body && w.GetGroundHit(out WheelHit hit))
					{
						if (!grounded.ContainsKey(body)) grounded[body] = new List<WheelCollider>();
						grounded[body].Add(w);
						continue;
					}
					// In the air: the torques turn the wheel alone (inertia of a disc, m r^2 / 2).
					float inertia = w.mass * w.radius * w.radius / 2;
					w.rpm = Brake(w.rpm / ToRPM + w.motorTorque / inertia * dt, w.brakeTorque / inertia * dt) * ToRPM;
				}
			foreach (KeyValuePair<Rigidbody, List<WheelCollider>> b in grounded)
			{
				// Each wheel pushes with its torque over its radius, and its inertia adds m/2 to
				// the mass moved; brakes slow the body down to a stop, never past it; drag slows
				// it by its share each second.
				Rigidbody body = b.Key;
				Vector3 forward = body.transform.forward;
				float moved = body.mass, push = Vector3.Dot(body.force, forward), brake = 0;
				foreach (WheelCollider w in b.Value)
				{
					moved += w.mass / 2;
					push += w.motorTorque / w.radius;
					brake += w.brakeTorque / w.radius;
				}
				float speed = Brake(Vector3.Dot(body.velocity, forward) + push / moved * dt, brake / moved * dt) / (1 + body.drag * dt);
				body.velocity = forward * speed;
				body.transform.position += body.velocity * dt;
				foreach (WheelCollider w in b.Value) w.rpm = speed / w.radius * ToRPM;
			}
			foreach (GameObject go in Host.Objects())
				if (go.GetComponent<Rigidbody>() is Rigidbody r) r.force = Vector3.zero;
		}

		static float Brake(float v, float stop) { return Mathf.Abs(v) <= stop ? 0 : v - System.Math.Sign(v) * stop; }
	}
}
