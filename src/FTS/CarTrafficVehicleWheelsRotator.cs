/*
 * Spins a wheel about its local X axis while its parent traffic vehicle moves along the spline;
 * wheels marked forward also turn by the y of the vehicle's move direction.
 */
using UnityEngine;

namespace RALNEVAN.FTS
{
	/// <summary>
	/// Useful to rotate the wheels of a CarTrafficVehicle
	/// </summary>
	public class CarTrafficVehicleWheelsRotator: MonoBehaviour {		
		public bool forward;

		GenericTrafficVehicle actualGenericTrafficVehicle=null;
		Quaternion baseLocalRotation;
		float	rotationX;
		
		void Start () 
		{
			actualGenericTrafficVehicle = BasicFunctions.GetParentTrafficGenericVehicle(transform);
			baseLocalRotation = transform.localRotation;
			if( actualGenericTrafficVehicle == null ) 
			{
				// Without a parent vehicle the component disables itself, so Update never reads a
				// null vehicle.
				enabled=false;
			}
		}
		
		void Update () 
		{
			if( actualGenericTrafficVehicle.CanBeMovedBySpline && actualGenericTrafficVehicle.GetSplineMovementAllowed() ) 
			{
				// Adds 900 degrees per second, wrapped back below 360: at 60 fps each step adds
				// 15, so 355 becomes 10.
				rotationX+=900.0f*Time.deltaTime;
				if( rotationX >= 360.0f ) 
				{
					rotationX = rotationX-360.0f;
				}
				float Y = 0.0f;
				if( forward && actualGenericTrafficVehicle.moveDirection != Vector3.zero ) 
				{
					Y = actualGenericTrafficVehicle.moveDirection.y;
				}
				transform.localRotation = baseLocalRotation;
				transform.Rotate( new Vector3( -rotationX, Y, 0.0f ) );
			}
		}
	}	
}
