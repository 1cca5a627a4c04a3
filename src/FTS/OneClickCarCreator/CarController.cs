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

		/// <summary>
		/// The car drives to t from now on, so a given target also enables it.
		/// </summary>
		public void SetTarget( Transform t )
		{
			target = t;
			enabled = true;
		}

		void Update()
		{
			if( target == null ) return;
			Vector3 direction = target.position - transform.position;
			direction.y = 0.0f;
			if( direction == Vector3.zero ) return;
			transform.rotation = Quaternion.LookRotation(direction);
			transform.position += Vector3.ClampMagnitude(direction,speed*Time.deltaTime);
		}
	}
}
