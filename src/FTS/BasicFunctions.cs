/*
 * Static helpers that find the nearest traffic component of a given kind on a transform or on any
 * of its ancestors. The wheel rotator, for example, uses one to locate its vehicle.
 */
using UnityEngine;

/// <summary>
/// Some basic functions
/// </summary>

namespace RALNEVAN.FTS
{
	public class BasicFunctions : MonoBehaviour 
	{
		public static GenericTrafficVehicle GetParentTrafficGenericVehicle( Transform t ) 
		{
			// Each search checks t itself first, then climbs one parent per step, and returns null
			// once it passes the root or when t is null.
			Transform T = t;
			while( T != null ) 
			{
				GenericTrafficVehicle GT = T.gameObject.GetComponent<GenericTrafficVehicle>();
				if( GT ) return GT;
				T = T.parent;
			}
			return null;
		}
		public static TrafficVehiclePathPoint GetParentTrafficVehiclePathPoint( Transform t ) 
		{
			Transform T = t;
			while( T != null ) 
			{
				TrafficVehiclePathPoint TVP = T.gameObject.GetComponent<TrafficVehiclePathPoint>();
				if( TVP ) return TVP;
				T = T.parent;
			}
			return null;
		}
		public static TrafficVehiclePath GetParentTrafficVehiclePath( Transform t ) 
		{
			Transform T = t;
			while( T != null ) 
			{
				TrafficVehiclePath TVP = T.gameObject.GetComponent<TrafficVehiclePath>();
				if( TVP ) return TVP;
				T = T.parent;
			}
			return null;
		}		
	}
}
