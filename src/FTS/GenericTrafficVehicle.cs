using UnityEngine;

namespace RALNEVAN.FTS
{
	/// <summary>
	/// Base class for the vehicles moved along the paths. The engine's messages are handed to the
	/// ...Extended methods of each kind of vehicle.
	/// </summary>
	public abstract class GenericTrafficVehicle : GenericObject
	{
		public bool makeItRealAllowed = true;
		/// <summary>
		/// Seconds the vehicle waits after the last thing that stopped it.
		/// </summary>
		public float timeBeforeContinueInTheSpline = 1.0f;
		public float impostorMaxSpeed = 1.0f;
		/// <summary>
		/// How fast the speed multiplier goes from 0 to 1, and back.
		/// </summary>
		public float impostorAceleration = 0.5f;
		public float impostorDeceleration = 2.0f;
		/// <summary>
		/// The ground ray is cast this far behind the vehicle.
		/// </summary>
		public float offsetToFaceNormals = 0.0f;
		/// <summary>
		/// When set, the path never takes the vehicle back to its pool.
		/// </summary>
		public bool outofPathVehicle = false;

		[HideInInspector]
		public TrafficVehiclePath linkedTrafficVehiclePath;
		[HideInInspector]
		public Transform AITarget;
		[HideInInspector]
		public float totalDistanceToNextTarget;
		[HideInInspector]
		public bool forceImpostorStoppedIfExists;
		[HideInInspector]
		public float canotBeMovedBySplineCounter;
		[HideInInspector]
		public Vector3 moveDirection;
		[HideInInspector]
		public bool canBeEnabled;
		[HideInInspector]
		public float actualImpostorSpeed;
		[HideInInspector]
		public float actualImpostorAcceleration;

		public float TotalDistanceToNextTarget
		{
			get { return totalDistanceToNextTarget; }
		}

		/// <summary>
		/// False while something stopped the vehicle less than timeBeforeContinueInTheSpline ago.
		/// </summary>
		public bool CanBeMovedBySpline
		{
			get { return canotBeMovedBySplineCounter <= 0.0f; }
		}

		void Awake()
		{
			AwakeExtended();
		}

		void OnEnable()
		{
			OnEnableExtended();
		}

		void OnDisable()
		{
			OnDisableExtended();
		}

		void Update()
		{
			canotBeMovedBySplineCounter-=Time.deltaTime;
			UpdateExtended();
		}

		/// <summary>
		/// Public, so the impostor's parts hand their trigger events here.
		/// </summary>
		public void OnTriggerStay( Collider col )
		{
			OnTriggerStayExtended(col);
		}

		void OnCollisionEnter( Collision col )
		{
			OnCollisionEnterExtended(col);
		}

		public void Resurrect()
		{
			ResurrectExtended();
		}

		public void ReceiveHit( Vector3 origin, Vector3 direction, float damage, float speed )
		{
			ReceiveHitExtended(origin,direction,damage,speed);
		}

		public abstract void MakeItReal( string zone );
		public abstract bool GetSplineMovementAllowed();
		protected abstract void AwakeExtended();
		protected abstract void OnEnableExtended();
		protected abstract void OnDisableExtended();
		protected abstract void UpdateExtended();
		protected abstract void OnTriggerStayExtended( Collider col );
		protected abstract void OnCollisionEnterExtended( Collision col );
		protected abstract void ResurrectExtended();
		protected abstract void ReceiveHitExtended( Vector3 origin, Vector3 direction, float damage, float speed );
	}
}
