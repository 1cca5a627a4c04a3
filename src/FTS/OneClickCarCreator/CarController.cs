using UnityEngine;

namespace RALNEVAN.OneClickCarCreator
{
	/// <summary>
	/// A car that drives itself to a target: each frame it turns to it and moves on toward it
	/// along the ground, at speed.
	/// </summary>
	public class CarController : MonoBehaviour
	{
		/// <summary>
		/// Units per second.
		/// </summary>
		public float speed = 8.0f;

		Transform target;
		Vector3 startLocalPosition;
		Quaternion startLocalRotation;

		/// <summary>
		/// The car drives to t from now on, while it is enabled.
		/// </summary>
		public void SetTarget( Transform t )
		{
			target = t;
		}

		/// <summary>
		/// A drive starts where the car stands, and the car goes back there when it stops, so a
		/// car shown again starts where it stood the first time.
		/// </summary>
		void OnEnable()
		{
			startLocalPosition = transform.localPosition;
			startLocalRotation = transform.localRotation;
		}

		void OnDisable()
		{
			transform.localPosition = startLocalPosition;
			transform.localRotation = startLocalRotation;
		}

		void Update()
		{
			if( target == null ) return;
			// The car keeps its own height: it drives along the ground.
			Vector3 destination = target.position;
			destination.y = transform.position.y;
			if( destination == transform.position ) return;
			transform.rotation = Quaternion.LookRotation(destination-transform.position);
			transform.position = Vector3.MoveTowards(transform.position,destination,speed*Time.deltaTime);
		}
	}
}
