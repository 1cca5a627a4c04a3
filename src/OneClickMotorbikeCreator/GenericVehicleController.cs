using UnityEngine;

namespace RALNEVAN.Generic
{
	/// <summary>
	/// Base of the vehicle controllers: says which kind of vehicle it is and whether the camera
	/// may follow it. Awake hands over to AwakeExtended, where each controller sets itself up.
	/// </summary>
	public abstract class GenericVehicleController : MonoBehaviour
	{
		public enum cVehicleControllerType
		{
			motorbike
		}
		
		/// <summary>
		/// Set by each controller in its AwakeExtended.
		/// </summary>
		public cVehicleControllerType VehicleControllerType;
		
		/// <summary>
		/// The camera follows the vehicle unless a controller says otherwise.
		/// </summary>
		public virtual bool GetCameraUpdateAllowed()
		{
			return true;
		}
		
		void Awake()
		{
			AwakeExtended();
		}
		
		protected abstract void AwakeExtended();
	}
}
