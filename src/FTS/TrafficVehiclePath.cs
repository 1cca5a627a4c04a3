/*
 * Holds a traffic path's settings and its child path points, registers its vehicle prefabs in
 * pools shared by all paths, and builds a TrafficPathSpline for itself. Start sorts the children
 * into normal and special point lists and links each to this path. It then joins or creates one
 * static pool per prefab, adds the spline component and creates it from the normal points. Slots
 * request vehicles through GetFreeGenericTrafficVehiclePool, which shuffles the shared pool list
 * on each request; OnDestroy detaches the path from the pools.
 */
using System.Collections.Generic;

using UnityEngine;

using RALNEVAN.Basics;

namespace RALNEVAN.FTS
{
	public class TrafficVehiclePath : MonoBehaviour {
		
		public bool seeExperimentalOptions = false;
		public bool useTrafficRoadComponent = false;
		public bool useStepSplinePoints = false;
		public bool createDistanceBasedPoints = false;
		public bool showDebugStepPoints = false;
		public bool bidirectional = false;

		public int pathVehicledensity = 4;
		public bool closedPath = true;
		public float CarsSpeedMultiplier = 1f;
		public bool recalculatePathPivotUsingChildPoints = true;
		/// <summary>
		/// Sets the spline capacity in TrafficPathSpline.Create and the speed scale in raw-point
		/// mode.
		/// </summary>
		public int splineStepMultiplier = 6;
		public bool constantSpeed = true;

		public List<GenericTrafficVehicle> TrafficVehiclePrefabList = new List<GenericTrafficVehicle> ();

		[HideInInspector]
		public List<TrafficVehiclePathPoint> NormalTrafficVehiclePathPointList = new List<TrafficVehiclePathPoint> ();
		[HideInInspector]
		public List<TrafficVehiclePathPoint> SpecialTrafficVehiclePathPointList = new List<TrafficVehiclePathPoint> ();

		private TrafficPathSpline TrafficPathSpline;


		static int PATH_INDEX = 0;
		/// <summary>
		/// Static, so shared by every path: one pool per distinct prefab, each pool listing the
		/// paths that use it.
		/// </summary>
		static List<GenericTrafficVehiclePool> GenericTrafficVehiclePoolList = new List<GenericTrafficVehiclePool>();

		void Start () {
			PATH_INDEX++;

			if (TrafficVehiclePrefabList.Count <= 0) {
				Debug.Log ("WARNING: There are no traffic vehicle prefabs in this path");
			}

			// Only direct children are read; children without a TrafficVehiclePathPoint are logged
			// and skipped.
			foreach (Transform tr in transform) {
				if (tr.GetComponent<TrafficVehiclePathPoint> ()) {
					if (tr.GetComponent<TrafficVehiclePathPoint> ().type == TrafficVehiclePathPoint.cType.normal) {
						NormalTrafficVehiclePathPointList.Add (tr.GetComponent<TrafficVehiclePathPoint> ());
					} else if (tr.GetComponent<TrafficVehiclePathPoint> ().type == TrafficVehiclePathPoint.cType.special) {
						SpecialTrafficVehiclePathPointList.Add (tr.GetComponent<TrafficVehiclePathPoint> ());
					}
					tr.GetComponent<TrafficVehiclePathPoint> ().linkedPath = this;
				} else {
					Debug.Log ("WARNING: " + tr.name + " is not a TrafficVehiclePathPoint but it's inside a TrafficVehiclePath " + name);
				}
			}

			if (TrafficVehiclePrefabList.Count > 0) {
				for (int actualPrefabIndex = 0; actualPrefabIndex < TrafficVehiclePrefabList.Count; actualPrefabIndex++) {
					if (TrafficVehiclePrefabList [actualPrefabIndex]) {
						bool alreadyInSomePoolList = false;
						for (int poolIndex = 0; poolIndex < GenericTrafficVehiclePoolList.Count; poolIndex++) {
							// Equals on a Unity object matches the same prefab instance, so paths
							// listing the same prefab share one pool.
							if (GenericTrafficVehiclePoolList [poolIndex].basePrefab.Equals (TrafficVehiclePrefabList [actualPrefabIndex])) {
								alreadyInSomePoolList = true;
								GenericTrafficVehiclePoolList [poolIndex].AddLinkedTrafficVehiclePath (this);
								break;
							}
						}
						if (!alreadyInSomePoolList) {
							GenericTrafficVehiclePool genericTrafficVehiclePool = new GenericTrafficVehiclePool (TrafficVehiclePrefabList [actualPrefabIndex]);
							genericTrafficVehiclePool.AddLinkedTrafficVehiclePath (this);
							GenericTrafficVehiclePoolList.Add (genericTrafficVehiclePool);
						}
					}
				}
			} else {
				Debug.Log ("WARNING: There are no traffic vehicle prefab list for this TrafficVehiclePath " + name);
			}

			// The spline component is added at runtime and created right away with firstTime true,
			// before the new component's own Start runs.
			TrafficPathSpline = gameObject.AddComponent<TrafficPathSpline>();
			CreatePathSpline (true);
		}

		public void CreatePathSpline (bool firstTime)
		{
			if (TrafficPathSpline.Create (firstTime, this, pathVehicledensity, NormalTrafficVehiclePathPointList, "TrafficVehiclePath -> start")) {
				
			}
		}

		/// <summary>
		/// Moves the path object to the centroid of its point children without moving the points:
		/// they are unparented, the parent moves, and they are reparented in the same order.
		/// </summary>
		public void CalculateCentroid ()
		{

			List<Transform> transformList = new List<Transform>();

			foreach (Transform tr in transform) {
				if (tr.GetComponent<TrafficVehiclePathPoint> ()) {
					transformList.Add (tr);
				}
			}

			Vector3 centroid = RALNEVAN.Basics.BasicFunctions.GetCentroid (transformList);

			for (int i = 0; i < transformList.Count; i++) {
				transformList [i].parent = null;
			}

			transform.position = centroid;

			for (int i = 0; i < transformList.Count; i++) {
				transformList [i].parent = transform;
			}
		}

		void OnDestroy()
		{
			// A path being destroyed leaves the shared pools, and a pool that serves no path any
			// more goes.
			PATH_INDEX = 0;
			GenericTrafficVehiclePoolList.RemoveAll (pool => pool.RemoveLinkedTrafficVehiclePath (this));
		}

		/// <summary>
		/// Fisher–Yates shuffle in place: each index i swaps with a random index from i to n - 1.
		/// The same list instance is returned.
		/// </summary>
		public static List<GenericTrafficVehiclePool> ShuffleGenericTrafficVehiclePoolList(List<GenericTrafficVehiclePool> aList)
		{
			System.Random _random = new System.Random ();

			GenericTrafficVehiclePool myGO;

			int n = aList.Count;
			for (int i = 0; i < n; i++) {
				int r = i + (int)(_random.NextDouble () * (n - i));
				myGO = aList [r];
				aList [r] = aList [i];
				aList [i] = myGO;
			}

			return aList;
		}

		public GenericTrafficVehicle GetFreeGenericTrafficVehiclePool(bool showDebug)
		{
			// Shuffling on each request varies which pool is asked first; the first pool that
			// yields a vehicle for this path wins, and null is returned when none does.
			GenericTrafficVehiclePoolList = ShuffleGenericTrafficVehiclePoolList (GenericTrafficVehiclePoolList);

			for (int genericTrafficVehiclePoolListIndex = 0; genericTrafficVehiclePoolListIndex < GenericTrafficVehiclePoolList.Count; genericTrafficVehiclePoolListIndex++) {
				GenericTrafficVehicle genericTrafficVehicle = GenericTrafficVehiclePoolList [genericTrafficVehiclePoolListIndex].GetFreeGenericTrafficVehiclePool(this, showDebug);
				if (genericTrafficVehicle) {
					return genericTrafficVehicle;
				}
			}

			return null;
		}

		void Update () {
		}
	}
}
