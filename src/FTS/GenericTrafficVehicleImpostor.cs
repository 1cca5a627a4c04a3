using UnityEngine;

namespace RALNEVAN.FTS
{
	/// <summary>
	/// On a vehicle's Impostor, so other vehicles touching it know whose it is
	/// </summary>
	public class GenericTrafficVehicleImpostor : MonoBehaviour
	{
		/// <summary>
		/// The controller of its vehicle's real car.
		/// </summary>
		[HideInInspector]
		public RALNEVAN.OneClickCarCreator.CarController CarController;

		void Awake()
		{
			// The vehicle's "Real" child holds it, as CarTrafficVehicle expects.
			Transform vehicle = BasicFunctions.GetParentTrafficGenericVehicle(transform).transform;
			CarController = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(vehicle,"Real").GetComponent<RALNEVAN.OneClickCarCreator.CarController>();
		}
	}
}
