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
			// The real car is hidden, so inactive children are searched too.
			CarController = BasicFunctions.GetParentTrafficGenericVehicle(transform).GetComponentInChildren<RALNEVAN.OneClickCarCreator.CarController>(true);
		}
	}
}
