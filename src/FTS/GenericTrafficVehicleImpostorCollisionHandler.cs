using UnityEngine;

namespace RALNEVAN.FTS
{
	/// <summary>
	/// Added to each part of an impostor: hands the part's trigger events to its vehicle
	/// </summary>
	public class GenericTrafficVehicleImpostorCollisionHandler : MonoBehaviour
	{
		GenericTrafficVehicle genericTrafficVehicle;

		void Awake()
		{
			genericTrafficVehicle = BasicFunctions.GetParentTrafficGenericVehicle(transform);
		}

		void OnTriggerStay( Collider col )
		{
			genericTrafficVehicle.OnTriggerStay(col);
		}
	}
}
