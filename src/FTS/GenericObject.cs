/*
 * Registers the object with the TrafficVehicleHandler singleton and reports its working distance.
 */
using UnityEngine;

namespace RALNEVAN.FTS
{
	public class GenericObject : RALNEVAN.Generic.GenericObjectBase 
	{
		protected override void StartExtended()
		{
			if( TrafficVehicleHandler.Singleton ) 
			{
				TrafficVehicleHandler.Singleton.genericObjectList.Add(this);
			}
			else 
			{
				Debug.Log("Warning: There is no TrafficVehicleHandler in the scene!");
			}
		}
		
		public override float GetWorkingDistance()
		{
			if( temporalInfiniteWorkingDistance ) 
			{
				// The infinite-distance flag is used once: the next call returns 999999 and clears
				// it.
				temporalInfiniteWorkingDistance = false;
				return 999999.0f;
			}
			if( TrafficVehicleHandler.Singleton )
			{
				// A forced setting or a manual distance of 0 falls back to the handler's
				// carsWorkingDistance. Without a handler, manualWorkingDistance is returned even
				// when it is 0.
				if( TrafficVehicleHandler.Singleton.forceCarsWorkingDistance || manualWorkingDistance == 0.0f ) 
				{
					return TrafficVehicleHandler.Singleton.carsWorkingDistance;
				}
			}
			return manualWorkingDistance;
		}
	}
}
