using System.Collections.Generic;

using UnityEngine;

namespace RALNEVAN.FTS
{
	/// <summary>
	/// The instances of one vehicle prefab, shared by every path linked to it. An instance is in
	/// use while it is active, and goes back to the pool when its path deactivates it.
	/// </summary>
	public class GenericTrafficVehiclePool
	{
		public GenericTrafficVehicle basePrefab;

		List<TrafficVehiclePath> linkedTrafficVehiclePathList = new List<TrafficVehiclePath>();
		List<GenericTrafficVehicle> genericTrafficVehicleList = new List<GenericTrafficVehicle>();

		public GenericTrafficVehiclePool( GenericTrafficVehicle prefab )
		{
			basePrefab = prefab;
		}

		public void AddLinkedTrafficVehiclePath( TrafficVehiclePath path )
		{
			if( !linkedTrafficVehiclePathList.Contains(path) ) 
			{
				linkedTrafficVehiclePathList.Add(path);
			}
		}

		/// <summary>
		/// Stops serving a path; true when the pool serves no path any more.
		/// </summary>
		public bool RemoveLinkedTrafficVehiclePath( TrafficVehiclePath path )
		{
			linkedTrafficVehiclePathList.Remove(path);
			return linkedTrafficVehiclePathList.Count == 0;
		}

		/// <summary>
		/// A free instance for a linked path, or a new one when all are in use, so every slot of
		/// the paths can get one. Null for a path this pool doesn't serve.
		/// </summary>
		public GenericTrafficVehicle GetFreeGenericTrafficVehiclePool( TrafficVehiclePath path, bool showDebug )
		{
			if( !linkedTrafficVehiclePathList.Contains(path) ) return null;
			for( int i=0; i < genericTrafficVehicleList.Count; i++ ) 
			{
				if( genericTrafficVehicleList[i] && !genericTrafficVehicleList[i].gameObject.activeSelf ) 
				{
					return genericTrafficVehicleList[i];
				}
			}
			GenericTrafficVehicle genericTrafficVehicle = Object.Instantiate(basePrefab);
			genericTrafficVehicleList.Add(genericTrafficVehicle);
			if( showDebug ) 
			{
				Debug.Log("New " + basePrefab.name + " for " + path.name + ", " + genericTrafficVehicleList.Count + " in its pool");
			}
			return genericTrafficVehicle;
		}
	}
}
