using System.Collections.Generic;

using UnityEngine;

namespace RALNEVAN.FTS
{
	/// <summary>
	/// The traffic settings of the scene, one per scene
	/// </summary>
	public class TrafficVehicleHandler : MonoBehaviour
	{
		public static TrafficVehicleHandler Singleton;

		/// <summary>
		/// Path slots farther than this from the camera give their vehicle back to its pool.
		/// </summary>
		public float WorkingDistance = 150.0f;
		public float GlobalCarsSpeedMultiplier = 1.0f;
		/// <summary>
		/// The working distance of the objects without their own, or of all when forced.
		/// </summary>
		public float carsWorkingDistance = 150.0f;
		public bool forceCarsWorkingDistance = false;
		/// <summary>
		/// When set, a car stops only for vehicles facing its way.
		/// </summary>
		public bool vehiclePriorityByAngle = true;
		/// <summary>
		/// Seconds between placements: x near the camera, y beyond the percentage below of the
		/// working distance.
		/// </summary>
		public Vector2 timeRangeBetweenUpdates = new Vector2(0.0f,0.2f);
		public float workingDistancePercetangeToApplyRange = 50.0f;
		public bool setToTerrainPosition = false;
		public bool setToTerrainNormals = false;
		public float timeRangeBetweenRayCasting = 0.5f;
		public float normalFacingSpeed = 5.0f;

		[HideInInspector]
		public List<GenericObject> genericObjectList = new List<GenericObject>();

		void Awake()
		{
			Singleton = this;
		}
	}
}
