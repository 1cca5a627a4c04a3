/*
 * Moves a fixed set of slots along a spline built from a path's linked points, and drives pooled
 * traffic vehicles to follow those slots while they are near the camera. Create orders the path
 * points by walking their LinkedNormalPathPoint links. It builds the movement spline from
 * resampled step points, from 4-unit distance points or from the raw point positions, and spaces
 * one slot per density unit evenly along the spline. FixedUpdate then calls UpdateSpline, which
 * claims or releases a pooled vehicle for each slot by camera distance and advances each slot with
 * an eased speed. At timed intervals it also places the vehicle on ground found by downward
 * raycasts. Every per-slot list is indexed by the same slot number, so the lists must grow
 * together as Create does.
 */
using System.Collections.Generic;

using RALNEVAN.Basics;
using RALNEVAN.Generic;
using UnityEngine;

namespace RALNEVAN.FTS
{
	public class TrafficPathSpline : MonoBehaviour
	{
		/// <summary>
		/// Built once with the first capacity that Create computes, then cleared and refilled on
		/// each later Create.
		/// </summary>
		private GenericSplineFunction movementSpline = null;
		private TrafficVehiclePath linkedPath = null;

		/// <summary>
		/// Distance along movementSpline for each slot; UpdateSpline wraps it back by TotalLength
		/// once it reaches the end.
		/// </summary>
		private List<float> lengthList = new List<float> ();
		private List<float> speedList = new List<float> ();
		/// <summary>
		/// Eased factor from 0 to 1 for each slot that scales its speed; it rises while the vehicle
		/// can be moved by the spline and falls otherwise.
		/// </summary>
		private List<float> speedListMultiplier = new List<float> ();

		/// <summary>
		/// Current spline point of each slot, also used as the slot's position for the camera
		/// distance test.
		/// </summary>
		private List<Vector3> positionList = new List<Vector3> ();
		/// <summary>
		/// Vehicle currently following each slot, or null when none has been claimed from the pool.
		/// </summary>
		private List<GenericTrafficVehicle> linkedGenericTrafficVehicleList = new List<GenericTrafficVehicle> ();
		/// <summary>
		/// Hidden cube transforms that carry each slot's position and heading; vehicles copy their
		/// yaw from these.
		/// </summary>
		private List<Transform> positionListTransform = new List<Transform> ();
		/// <summary>
		/// Last ground height found for each slot; BasicDefines.TOO_FAR_POSITION.y marks that no
		/// ground has been found yet.
		/// </summary>
		private List<float> positionListLastY = new List<float> ();
		private List<Vector3> positionListLastTerrainNormal = new List<Vector3> ();

		/// <summary>
		/// Countdowns per slot: updateTimerList throttles vehicle placement and rayCastingTimerList
		/// throttles raycasts.
		/// </summary>
		private List<float> updateTimerList = new List<float> ();
		private List<float> rayCastingTimerList = new List<float> ();
		/// <summary>
		/// Starts at 1 for each slot, so vehicle rotation snaps instead of lerping until about one
		/// second of updates has passed.
		/// </summary>
		private List<float> firstTImeHereCounterList = new List<float> ();

		bool debugEnabled = false;

		/// <summary>
		/// Speed scale tied to how many points the spline was built from; Create sets it, e.g. 400
		/// step points give 400 / 200 = 2.
		/// </summary>
		float splineExtraSpeed = 10f;

		List<GameObject> stepPointsList = new List<GameObject>();

		void Start ()
		{
			// When the path adds this component to its own object, this finds that same path;
			// Create assigns linkedPath again from its argument anyway.
			linkedPath = GetComponent<TrafficVehiclePath> ();
		}

		/// <summary>
		/// Rebuilds the spline on every call, but adds slots only when firstTime is true, so later
		/// calls keep each slot's old length even if the new spline is shorter; returns true on
		/// every completed call.
		/// </summary>
		public bool Create (bool firstTime, TrafficVehiclePath path, float pathVehicledensity, List<TrafficVehiclePathPoint> trafficVehiclePathPointList, string zone)
		{
			linkedPath = path;

			// Capacity is splineStepMultiplier times the larger of 100 and the point count: with
			// multiplier 6, 30 points give 600 and 150 points give 900.
			int splineStepMultiplier = linkedPath.splineStepMultiplier * 100;
			if (linkedPath.splineStepMultiplier * trafficVehiclePathPointList.Count > splineStepMultiplier) {
				splineStepMultiplier = linkedPath.splineStepMultiplier * trafficVehiclePathPointList.Count;
			}
			// The capacity is fixed when the spline is first constructed; later calls with more
			// points keep it.
			if (movementSpline == null) {
				movementSpline = new GenericSplineFunction (splineStepMultiplier);
			}
			movementSpline.Clear ();

			List<TrafficVehiclePathPoint> actualTrafficVehiclePathPointList = new List<TrafficVehiclePathPoint>();
			// Finds the point whose segment to the next point (the last wraps to the first) is
			// longest, measured between their LinkedNormalPathPointReverse positions; the link
			// walk starts there. A missing reverse link is logged and counts as distance 0.
			float theDistance = -1f;
			int theIndex = -1;
			for (int i = 0; i < trafficVehiclePathPointList.Count; i++) {
				if (trafficVehiclePathPointList [i]) {
					float actualDistance = 0f;
					if (i < trafficVehiclePathPointList.Count - 1) {
						if (trafficVehiclePathPointList [i].LinkedNormalPathPointReverse && trafficVehiclePathPointList [i + 1] && trafficVehiclePathPointList [i + 1].LinkedNormalPathPointReverse) {
							actualDistance = (trafficVehiclePathPointList [i].LinkedNormalPathPointReverse.transform.position - trafficVehiclePathPointList [i + 1].LinkedNormalPathPointReverse.transform.position).magnitude;
						} else {
							Debug.Log (linkedPath.name + " has some problem with the LinkedNormalPathPointReverse A for " + i);
						}
					} else {
						if (trafficVehiclePathPointList [i].LinkedNormalPathPointReverse && trafficVehiclePathPointList [0] && trafficVehiclePathPointList [0].LinkedNormalPathPointReverse) {
							actualDistance = (trafficVehiclePathPointList [i].LinkedNormalPathPointReverse.transform.position - trafficVehiclePathPointList [0].LinkedNormalPathPointReverse.transform.position).magnitude;
						} else {
							Debug.Log (linkedPath.name + " has some problem with the LinkedNormalPathPointReverse B for " + i);
						}
					}
					// The strict comparison keeps the earliest index on ties, and since
					// theDistance starts at -1 the first non-null point always sets it.
					if (actualDistance > theDistance) {
						theDistance = actualDistance;
						theIndex = i;
					}
				} else {
					Debug.Log ("NULL trafficVehiclePathPointList " + i);
				}
			}
				
			TrafficVehiclePathPoint walkPoint = trafficVehiclePathPointList [theIndex];

			// Follows LinkedNormalPathPoint links until a point already walked comes back, the
			// start or a cycle's, or a link is missing.
			while (true) {
				// The ordered list follows the links rather than the input order and can hold
				// fewer points than the input when the chain closes early.
				actualTrafficVehiclePathPointList.Add (walkPoint);
				if (walkPoint.LinkedNormalPathPoint) {
					walkPoint = walkPoint.LinkedNormalPathPoint;
					if (walkPoint == trafficVehiclePathPointList [theIndex] || actualTrafficVehiclePathPointList.Contains (walkPoint)) {
						break;
					}
				} else {
					Debug.Log (linkedPath.name + " has some problem with the LinkedNormalPathPoint A for " + walkPoint.name);
					break;
				}
			}

			// Step mode: a temporary spline through the ordered points is sampled every hundredth
			// of its length, since 0.5 * L / 50 = L / 100; for L = 500 the step is 5.
			if (linkedPath.useStepSplinePoints) {
				GenericSplineFunction tempMovementSplineForSteps = new GenericSplineFunction (actualTrafficVehiclePathPointList.Count);
				// A closed path adds the first point again so the spline returns to its start; the
				// true flag goes with the final point added.
				if (path.closedPath) {
					for (int i = 0; i < actualTrafficVehiclePathPointList.Count; i++) {
						tempMovementSplineForSteps.AddPoint (actualTrafficVehiclePathPointList[i].transform.position, false);
					}
					tempMovementSplineForSteps.AddPoint (actualTrafficVehiclePathPointList [0].transform.position, true);
				} else {
					for (int i = 0; i < actualTrafficVehiclePathPointList.Count; i++) {
						tempMovementSplineForSteps.AddPoint (actualTrafficVehiclePathPointList[i].transform.position, i == actualTrafficVehiclePathPointList.Count - 1);
					}
				}
				List<Vector3> actualPoints = new List<Vector3> ();

				List<Vector3> addedVector3XYZIntList = new List<Vector3>();

				float actualStep = 0f;
				float step = 0.5f * tempMovementSplineForSteps.TotalLength / 50f;
				// The step is added before sampling, so the first sample is one step in, and the
				// last can lie up to one step past TotalLength.
				while (actualStep <= tempMovementSplineForSteps.TotalLength) {
					actualStep += step;
					Vector3 point = tempMovementSplineForSteps.GetPoint (actualStep);
					Vector3 pointXYZInt = point;
					// Casting to int truncates toward zero, e.g. (2.7, -0.4, 5.9) becomes (2, 0,
					// 5); any later sample that truncates to an integer position already seen is
					// dropped, which thins dense stretches.
					pointXYZInt.x = (int)pointXYZInt.x;
					pointXYZInt.y = (int)pointXYZInt.y;
					pointXYZInt.z = (int)pointXYZInt.z;
					if (!addedVector3XYZIntList.Contains (pointXYZInt)) {
						actualPoints.Add (point);
						addedVector3XYZIntList.Add (pointXYZInt);
					}
				}

				// Old markers are destroyed first so that rebuilding does not stack them; the new
				// ones are blue cylinders without colliders, grouped under a container named after
				// this object.
				if (linkedPath.showDebugStepPoints) {
					for (int i = 0; i < stepPointsList.Count; i++) {
						GameObject.Destroy (stepPointsList [i]);
					}
					stepPointsList.Clear ();

					GameObject container = RALNEVAN.Basics.BasicFunctions.CreateContainerIfNotExists ("_STEP_POINTS");
					GameObject actualContainer = RALNEVAN.Basics.BasicFunctions.CreateContainerIfNotExists (name + "_StepSpline");
					actualContainer.transform.parent = container.transform;

					for (int i = 0; i < actualPoints.Count; i++) {
						GameObject prefab = GameObject.CreatePrimitive (PrimitiveType.Cylinder);
						GameObject.Destroy (prefab.GetComponent<Collider> ());
						prefab.GetComponent<Renderer>().material.color = Color.blue;

						prefab.name = "StepPoint_" + i.ToString ();
						prefab.transform.parent = actualContainer.transform;
						prefab.transform.position = actualPoints [i];

						stepPointsList.Add(prefab);
					}
				}


				// Extra speed grows with the number of kept points, e.g. 300 points give 1.5.
				splineExtraSpeed = actualPoints.Count / 200f;
				if (path.closedPath) {
				
					for (int i = 0; i < actualPoints.Count; i++) {
						movementSpline.AddPoint (actualPoints[i], false);
					}
					movementSpline.AddPoint (actualPoints [0], true);
				
				} else {
				
					for (int i = 0; i < actualPoints.Count; i++) {
						movementSpline.AddPoint (actualPoints[i], i == actualPoints.Count - 1);
					}
				}
			
			} else if (linkedPath.createDistanceBasedPoints) {
				// Distance mode: points every 4 units between ordered points; extra speed uses the
				// same count rule as step mode.
				List<Vector3> actualPoints = CreateDistanceBasedStepPoints(actualTrafficVehiclePathPointList);
				splineExtraSpeed = actualPoints.Count / 200f;
				if (path.closedPath) {
					for (int i = 0; i < actualPoints.Count; i++) {
						movementSpline.AddPoint (actualPoints[i], false);
					}
					movementSpline.AddPoint (actualPoints [0], true);
				} else {
					for (int i = 0; i < actualPoints.Count; i++) {
						movementSpline.AddPoint (actualPoints[i], i == actualPoints.Count - 1);
					}

				}
			} else {
				// Raw mode uses the path points directly; extra speed comes from the multiplier
				// alone, e.g. 6 / 40 = 0.15.
				splineExtraSpeed = linkedPath.splineStepMultiplier / 40f;
				if (path.closedPath) {
					for (int i = 0; i < actualTrafficVehiclePathPointList.Count; i++) {
						movementSpline.AddPoint (actualTrafficVehiclePathPointList[i].transform.position, false);
					}
					movementSpline.AddPoint (actualTrafficVehiclePathPointList [0].transform.position, true);
				} else {
					for (int i = 0; i < actualTrafficVehiclePathPointList.Count; i++) {
						movementSpline.AddPoint (actualTrafficVehiclePathPointList[i].transform.position, i == actualTrafficVehiclePathPointList.Count - 1);
					}
				}
			}
			GameObject debugContainer = RALNEVAN.Basics.BasicFunctions.CreateContainerIfNotExists ("_DEBUG");
			GameObject actualDebugContainer = RALNEVAN.Basics.BasicFunctions.CreateContainerIfNotExists (path.gameObject.name + "_debug");
			actualDebugContainer.transform.parent = debugContainer.transform;

			// Slots are spaced evenly: TotalLength 400 with density 4 puts them at 0, 100, 200 and
			// 300.
			float actualLenghtForNextSpline = movementSpline.TotalLength / pathVehicledensity;
			for (int i = 0; i < pathVehicledensity; i++) {
				float actualLength = actualLenghtForNextSpline * i;
				if (firstTime) {
					GameObject prefab = GameObject.CreatePrimitive (PrimitiveType.Cube);
					// DestroyImmediate removes the collider at once instead of at the end of the
					// frame.
					GameObject.DestroyImmediate (prefab.GetComponent<Collider> ());
					prefab.transform.localScale = new Vector3 (1f, 1f, 2f);
					prefab.GetComponent<Renderer>().material.color = Color.black;
					prefab.GetComponent<Renderer>().enabled = debugEnabled;

					prefab.name = path.gameObject.name + "_pathVehicledensity_" + (i + 1).ToString ();
					prefab.transform.parent = actualDebugContainer.transform;
					prefab.transform.position = movementSpline.GetPoint (actualLength);

					positionListTransform.Add (prefab.transform);
					positionListLastTerrainNormal.Add (Vector3.forward);
					// Sentinel height; UpdateSpline replaces it with 1.5 below the slot if no
					// raycast finds ground.
					positionListLastY.Add (BasicDefines.TOO_FAR_POSITION.y);

					lengthList.Add (actualLength);

					speedList.Add (0f);
					speedListMultiplier.Add (0f);

					updateTimerList.Add (0f);
					rayCastingTimerList.Add (0f);

					firstTImeHereCounterList.Add (1f);

					positionList.Add (movementSpline.GetPoint (actualLength));
					linkedGenericTrafficVehicleList.Add (null);
				}
			}
			// Forced updates keep the camera distance at 0, so every slot claims a vehicle if one
			// is free. They also move and place vehicles regardless of GetSplineMovementAllowed or
			// of the timers.
			for (int i = 0; i < 2; i++) {
				UpdateSpline (true);
			}
			return true;
		}

		/// <summary>
		/// For each ordered point, lays points every 4 units toward the next one, the last toward
		/// the first even on open paths. A 10-unit segment gives (int)(10 / 4) = 2 points, at 4 and
		/// 8. Segments shorter than 4 add none, and the path points themselves are not included.
		/// </summary>
		List<Vector3> CreateDistanceBasedStepPoints (List<TrafficVehiclePathPoint> actualTrafficVehiclePathPointList)
		{
			List<Vector3> actualPoints = new List<Vector3> ();
			for (int i = 0; i < actualTrafficVehiclePathPointList.Count; i++) {
				TrafficVehiclePathPoint actualTrafficVehiclePathPointA = actualTrafficVehiclePathPointList [i];
				TrafficVehiclePathPoint actualTrafficVehiclePathPointB = actualTrafficVehiclePathPointList [0];
				if (i < actualTrafficVehiclePathPointList.Count - 1) {
					actualTrafficVehiclePathPointB = actualTrafficVehiclePathPointList [i + 1];
				}

				float distance = Vector3.Distance(actualTrafficVehiclePathPointA.transform.position, actualTrafficVehiclePathPointB.transform.position);

				float steps = 4f;
				int totalSteps = (int)(distance / steps);

				Vector3 direction = (actualTrafficVehiclePathPointB.transform.position - actualTrafficVehiclePathPointA.transform.position).normalized;

				float actualDistance = 0f;
				for (int j = 0; j < totalSteps; j++) {
					actualDistance += steps;
					Vector3 vector3 = actualTrafficVehiclePathPointA.transform.position + direction * actualDistance;
					actualPoints.Add (vector3);
				}
			}

			// Same marker rebuild as in step mode, under a separate top container.
			if (linkedPath.showDebugStepPoints) {
				for (int i = 0; i < stepPointsList.Count; i++) {
					GameObject.Destroy (stepPointsList [i]);
				}
				stepPointsList.Clear ();

				GameObject container = RALNEVAN.Basics.BasicFunctions.CreateContainerIfNotExists ("_DISTANCE_STEP_POINTS");
				GameObject actualContainer = RALNEVAN.Basics.BasicFunctions.CreateContainerIfNotExists (name + "_StepSpline");
				actualContainer.transform.parent = container.transform;

				for (int i = 0; i < actualPoints.Count; i++) {
					GameObject prefab = GameObject.CreatePrimitive (PrimitiveType.Cylinder);
					GameObject.Destroy (prefab.GetComponent<Collider> ());
					prefab.GetComponent<Renderer>().material.color = Color.blue;

					prefab.name = "StepPoint_" + i.ToString ();
					prefab.transform.parent = actualContainer.transform;
					prefab.transform.position = actualPoints [i];

					stepPointsList.Add(prefab);
				}
			}
			return actualPoints;
		}

		public void FixedUpdate ()
		{
			UpdateSpline (false);
		}

		/// <summary>
		/// Runs one step for every slot; force is used only from Create.
		/// </summary>
		void UpdateSpline (bool force)
		{
			// A non-forced step prefers WeAreTheMainCamera.RealCamera over Camera.main and returns
			// if neither exists; a forced step never reads the camera.
			Camera actualCamera = Camera.main;

			if (!force) {
				if (WeAreTheMainCamera.RealCamera) {
					actualCamera = WeAreTheMainCamera.RealCamera;
				}
				if (!actualCamera) {
					return;
				}
			}

			for (int vehicleIndex = 0; vehicleIndex < positionList.Count; vehicleIndex++) {

				float actualDistance = 0f;
				if (!force) {
					actualDistance = Vector3.Distance (actualCamera.transform.position, positionList [vehicleIndex]);
				}

				// Inside the working distance an empty slot tries to claim a pooled vehicle;
				// outside it the slot's vehicle is deactivated and released, unless it is flagged
				// outofPathVehicle.
				if (actualDistance < TrafficVehicleHandler.Singleton.WorkingDistance) {
					if (!linkedGenericTrafficVehicleList [vehicleIndex]) {
						// May return null when no pool has a free vehicle; the slot stays empty
						// and tries again next step.
						GenericTrafficVehicle linkedGenericTrafficVehicle = linkedPath.GetFreeGenericTrafficVehiclePool (force);
						if (linkedGenericTrafficVehicle) {
							linkedGenericTrafficVehicle.gameObject.SetActive (true);
							linkedGenericTrafficVehicle.canBeEnabled = true;

							linkedGenericTrafficVehicle.linkedTrafficVehiclePath = linkedPath;

							linkedGenericTrafficVehicleList [vehicleIndex] = linkedGenericTrafficVehicle;
						}
					}
				} else {
					if (linkedGenericTrafficVehicleList [vehicleIndex] && !linkedGenericTrafficVehicleList [vehicleIndex].outofPathVehicle) {
						linkedGenericTrafficVehicleList [vehicleIndex].gameObject.SetActive (false);
						linkedGenericTrafficVehicleList [vehicleIndex].canBeEnabled = false;
						linkedGenericTrafficVehicleList [vehicleIndex] = null;
					}
				}
				
				if (linkedGenericTrafficVehicleList [vehicleIndex]) {
					if (linkedGenericTrafficVehicleList [vehicleIndex].GetSplineMovementAllowed () || force) {
						
						if (linkedGenericTrafficVehicleList [vehicleIndex].CanBeMovedBySpline) {
							// Acceleration and deceleration are per second, e.g.
							// impostorAceleration 0.5 takes the factor from 0 to 1 in 2 seconds;
							// the clamp keeps it in 0 to 1.
							speedListMultiplier [vehicleIndex] += linkedGenericTrafficVehicleList [vehicleIndex].impostorAceleration * Time.fixedDeltaTime;
						} else {
							speedListMultiplier [vehicleIndex] -= linkedGenericTrafficVehicleList [vehicleIndex].impostorDeceleration * Time.fixedDeltaTime;
						}
						speedListMultiplier [vehicleIndex] = Mathf.Clamp (speedListMultiplier [vehicleIndex], 0f, 1f);

						// E.g. extra 1.5, impostorMaxSpeed 10, factor 0.5 and both multipliers 1
						// give 50 * 1.5 * 10 * 0.5 = 375 length units per second.
						speedList [vehicleIndex] = 50f * splineExtraSpeed * linkedGenericTrafficVehicleList [vehicleIndex].impostorMaxSpeed * speedListMultiplier [vehicleIndex] * linkedPath.CarsSpeedMultiplier * TrafficVehicleHandler.Singleton.GlobalCarsSpeedMultiplier;

						linkedGenericTrafficVehicleList [vehicleIndex].actualImpostorSpeed = speedList [vehicleIndex];
						linkedGenericTrafficVehicleList [vehicleIndex].actualImpostorAcceleration = speedListMultiplier [vehicleIndex];

						float actualSplineMultiplier = 1f;
						// With constantSpeed the step scale is 2 * clamp(1 / d, 0.5, 1): d of 1 or
						// less gives 2, d = 1.5 gives about 1.33, and d of 2 or more gives 1. A
						// distance of zero keeps 1 and avoids the division.
						if (linkedPath.constantSpeed && linkedGenericTrafficVehicleList [vehicleIndex].TotalDistanceToNextTarget != 0) {
							actualSplineMultiplier = 1f / linkedGenericTrafficVehicleList [vehicleIndex].TotalDistanceToNextTarget;
							actualSplineMultiplier = 2f * Mathf.Clamp (actualSplineMultiplier, 0.5f, 1f);
						}
						lengthList [vehicleIndex] += actualSplineMultiplier * speedList [vehicleIndex] * Time.fixedDeltaTime;
						// Subtracting once wraps closed and open paths alike, so on an open path
						// the slot jumps from the end back to the start.
						if (lengthList [vehicleIndex] >= movementSpline.TotalLength) {
							lengthList [vehicleIndex] = lengthList [vehicleIndex] - movementSpline.TotalLength;
						}

						positionList [vehicleIndex] = movementSpline.GetPoint (lengthList [vehicleIndex]);

						Vector3 movementForward;
						// Heading runs from the marker's old position to the new point, so it is
						// taken before the marker moves.
						Vector3 directionalVector = positionList [vehicleIndex] - positionListTransform [vehicleIndex].transform.position;

						movementForward = directionalVector.normalized;

						// SE PRODUCE UNA DETENCION SI SE HACE EL normalized FUERA DE FIXEDUPDATE
						positionListTransform [vehicleIndex].transform.position = positionList [vehicleIndex];
						// A slot that did not move gives a zero vector, and the previous heading
						// is kept.
						if (movementForward != Vector3.zero) {
							positionListTransform [vehicleIndex].transform.forward = movementForward;
							linkedGenericTrafficVehicleList [vehicleIndex].moveDirection = movementForward;
						}

						// Placement is throttled: the timer resets to timeRangeBetweenUpdates.x,
						// or to .y when the slot lies beyond the given percentage of the vehicle's
						// working distance. With 50 percent and a distance of 200, that is
						// anything past 100.
						if (updateTimerList [vehicleIndex] <= 0f || force) {
							updateTimerList [vehicleIndex] = TrafficVehicleHandler.Singleton.timeRangeBetweenUpdates.x;
							if (actualDistance > (TrafficVehicleHandler.Singleton.workingDistancePercetangeToApplyRange / 100f) * linkedGenericTrafficVehicleList [vehicleIndex].GetWorkingDistance ()) {
								updateTimerList [vehicleIndex] = TrafficVehicleHandler.Singleton.timeRangeBetweenUpdates.y;
							}

							Vector3 tempPosition = positionListTransform [vehicleIndex].transform.position;
						
							if (TrafficVehicleHandler.Singleton.setToTerrainPosition || TrafficVehicleHandler.Singleton.setToTerrainNormals) {
								if (rayCastingTimerList [vehicleIndex] <= 0f || force) {
									rayCastingTimerList [vehicleIndex] = TrafficVehicleHandler.Singleton.timeRangeBetweenRayCasting;

									// The ray starts offsetToFaceNormals units back along this
									// component's object forward, not the marker's, and collects
									// every hit straight down.
									RaycastHit[] raycastHitList = Physics.RaycastAll (new Ray (tempPosition - linkedGenericTrafficVehicleList [vehicleIndex].offsetToFaceNormals * transform.forward, Vector3.down));

									// Starting at the negated sentinel height lets any higher hit
									// count; the highest qualifying hit wins.
									float highestY = -BasicDefines.TOO_FAR_POSITION.y;
									int raycastIndex = -1;

									int actualRaycastIndex = 0;
									foreach (RaycastHit raycastHit in raycastHitList) {
										
										bool isRoadObject = false;
										// With useTrafficRoadComponent only objects carrying
										// TrafficPathRoad count as road; otherwise anything counts
										// except parts of a traffic vehicle, so vehicles are not
										// stacked on each other.
										if (linkedPath.useTrafficRoadComponent) {
											if (raycastHit.transform.gameObject.GetComponent<TrafficPathRoad> ()) {
												isRoadObject = true;
											}
										} else {
											isRoadObject = true;
											if (BasicFunctions.GetParentTrafficGenericVehicle (raycastHit.transform)) {
												isRoadObject = false;
											}
										}

										if (isRoadObject) {
											if (raycastHit.point.y > highestY) {
												highestY = raycastHit.point.y;
												raycastIndex = actualRaycastIndex;
											}
										}

										actualRaycastIndex++;
									}

									// With no qualifying hit, the last height and normal stay in
									// use.
									if (raycastIndex != -1) {
										if (TrafficVehicleHandler.Singleton.setToTerrainPosition) {
											positionListLastY [vehicleIndex] = raycastHitList [raycastIndex].point.y;
										}
										if (TrafficVehicleHandler.Singleton.setToTerrainNormals) {
											positionListLastTerrainNormal [vehicleIndex] = raycastHitList [raycastIndex].normal;
										}
									}
								}

								if (positionListLastY [vehicleIndex] == BasicDefines.TOO_FAR_POSITION.y) {
									positionListLastY [vehicleIndex] = tempPosition.y - 1.5f;
								}
								tempPosition.y = positionListLastY [vehicleIndex];
							} else {
								// Without terrain options the vehicle sits 1.5 below the marker,
								// the same offset used when no ground was found.
								tempPosition = positionListTransform [vehicleIndex].transform.position - 1.5f * Vector3.up;
							}
						
							linkedGenericTrafficVehicleList [vehicleIndex].transform.position = tempPosition;

							if (TrafficVehicleHandler.Singleton.setToTerrainNormals) {

								Quaternion tempQuaternion = linkedGenericTrafficVehicleList [vehicleIndex].transform.rotation;
								// Crossing this object's right with the ground normal gives a
								// forward lying in the ground plane; if they are parallel the
								// cross is zero and the current rotation is kept. The marker's yaw
								// is then applied on top.
								Vector3 cross = Vector3.Cross (transform.right, positionListLastTerrainNormal [vehicleIndex]);
								if (cross != Vector3.zero) {
									tempQuaternion = Quaternion.Lerp (transform.rotation, Quaternion.LookRotation (cross, positionListLastTerrainNormal [vehicleIndex]), Time.time);
								}
								tempQuaternion = tempQuaternion * Quaternion.AngleAxis (positionListTransform [vehicleIndex].transform.rotation.eulerAngles.y, Vector3.up);

								// Snaps while forced or during the first-time window, otherwise
								// turns toward the target at normalFacingSpeed.
								if (force || firstTImeHereCounterList [vehicleIndex] > 0f) {
									linkedGenericTrafficVehicleList [vehicleIndex].transform.rotation = tempQuaternion;
								} else {
									linkedGenericTrafficVehicleList [vehicleIndex].transform.rotation = Quaternion.Lerp (linkedGenericTrafficVehicleList [vehicleIndex].transform.rotation, tempQuaternion, TrafficVehicleHandler.Singleton.normalFacingSpeed * Time.deltaTime);
								}

							} else {
								linkedGenericTrafficVehicleList [vehicleIndex].transform.rotation = positionListTransform [vehicleIndex].transform.rotation;
							}
						
						}

						// Inside FixedUpdate, Time.deltaTime returns the fixed step. These
						// countdowns only run while the slot is being moved, so they pause when
						// movement is not allowed.
						updateTimerList [vehicleIndex] -= Time.deltaTime;
						rayCastingTimerList [vehicleIndex] -= Time.deltaTime;
						firstTImeHereCounterList [vehicleIndex] -= Time.deltaTime;
					}
				}
			}
		}
	}
}
