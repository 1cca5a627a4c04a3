/*
 * Switches a traffic car between a cheap Impostor moved along a spline and a Real child driven by
 * a CarController. Awake and OnEnableExtended put the car in impostor mode. OnTriggerStayExtended
 * then retargets the car from path points, pauses spline movement, or calls MakeItReal. MakeItReal
 * activates the real car and aims it at AITarget, picking the nearest path point if none is set.
 * When switching is not allowed, it instead stops the impostor and hands its body to physics.
 */
using UnityEngine;

namespace RALNEVAN.FTS
{
	/// <summary>
	/// Useful if we need to control some specific car in the scene
	/// </summary>
	public class CarTrafficVehicle : GenericTrafficVehicle
	{
		RALNEVAN.OneClickCarCreator.CarController carController;
		GameObject Real;
		GameObject Impostor;
		Transform ImpostorCarBody;
		/// <summary>
		/// Counts down in UpdateExtended and is never reset, so the vehicle and obstacle checks in
		/// OnTriggerStayExtended are skipped for the first 2 seconds of updates.
		/// </summary>
		float firstDetectionTime=2.0f;

		protected override void AwakeExtended()
		{
			// Needs children named Real and Impostor, and a CarBody below Impostor; Real starts
			// inactive with its controller disabled.
			Real = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform,"Real").gameObject;
			Impostor = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform,"Impostor").gameObject;
			ImpostorCarBody = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(Impostor.transform,"CarBody");
			Real.SetActive(false);
			carController = Real.gameObject.GetComponent<RALNEVAN.OneClickCarCreator.CarController>();
			carController.enabled=false;
			
			// Every direct child of Impostor gets a collision handler and a kinematic Rigidbody,
			// reusing a Rigidbody that already exists.
			foreach (Transform child in Impostor.transform) 
			{
				child.gameObject.AddComponent<GenericTrafficVehicleImpostorCollisionHandler>();
				if( !child.gameObject.GetComponent<Rigidbody>() ) 
				{
					child.gameObject.AddComponent<Rigidbody>();
				}
				child.gameObject.GetComponent<Rigidbody>().isKinematic=true;
			}
			
			RALNEVAN.Basics.BasicFunctions.SetIgnoreRaycastLayerForAllChildBoxCollidersInside(transform);
		}

		public bool GetRealActive()
		{
			if( Real == null ) return false;
			return Real.gameObject.activeSelf;
		}

		public override void MakeItReal( string zone )
		{
			if( makeItRealAllowed )
			{
				Real.SetActive(true);
				Impostor.SetActive(false);
				carController.enabled=true;

				if( AITarget == null ) 
				{
					Debug.Log("There is no AITarget, searching...");
					// Linear search for the nearest normal path point; because of <=, a tie goes
					// to the later index, so distances 5, 3, 3 pick index 2.
					float shortestDistance=999999.0f;
					int shortestDistanceIndex=-1;
					for( int i=0; i < linkedTrafficVehiclePath.NormalTrafficVehiclePathPointList.Count; i++ ) 
					{
						float distance = Vector3.Distance(transform.position,linkedTrafficVehiclePath.NormalTrafficVehiclePathPointList[i].transform.position);
						if( distance <= shortestDistance ) 
						{
							shortestDistance = distance;
							shortestDistanceIndex = i;
						}
					}
					// An empty point list leaves the index at -1, so AITarget stays null and the
					// miss is logged below.
					if( shortestDistanceIndex != -1 ) 
					{
						AITarget = linkedTrafficVehiclePath.NormalTrafficVehiclePathPointList[shortestDistanceIndex].transform;
						if( AITarget != null ) 
						{					
							totalDistanceToNextTarget = Vector3.Distance(transform.position,AITarget.transform.position);
						}
					}
				}

				if( AITarget != null )
				{
					Real.GetComponent<RALNEVAN.OneClickCarCreator.CarController>().SetTarget(AITarget);
				}
				else 
				{
					Debug.Log("No AITarget found");
				}
			}
			else
			{
				// Real stays off and the impostor root stays a kinematic trigger, while CarBody
				// becomes a solid non-kinematic body of mass 4.
				Real.SetActive(false);
				forceImpostorStoppedIfExists=true;
				Impostor.gameObject.GetComponent<Rigidbody>().isKinematic=true;
				Impostor.GetComponent<BoxCollider>().isTrigger=true;
				ImpostorCarBody.GetComponent<Collider>().isTrigger=false;
				ImpostorCarBody.GetComponent<Rigidbody>().isKinematic=false;
				ImpostorCarBody.GetComponent<Rigidbody>().mass=4.0f;
			}
		}

		protected override void OnDisableExtended()
		{
			
		}

		protected override void OnEnableExtended()
		{
			Real.SetActive(false);
			Impostor.SetActive(true);
			Impostor.gameObject.GetComponent<Rigidbody>().isKinematic=true;
			Impostor.GetComponent<BoxCollider>().isTrigger=true;
			carController.enabled=false;
		}

		public override bool GetSplineMovementAllowed()
		{
			if( Impostor == null ) return false;
			// Returns false once MakeItReal has hidden the impostor or forced it stopped; the
			// wheel rotator reads this to decide whether to spin.
			return ( Impostor.gameObject.activeSelf && !forceImpostorStoppedIfExists );
		}

		protected override void ResurrectExtended()
		{
			
		}

		protected override void OnCollisionEnterExtended(Collision col)
		{
			
		}

		protected override void OnTriggerStayExtended(Collider col)
		{	
			TrafficVehiclePathPoint TVPP = col.GetComponent<TrafficVehiclePathPoint>();
			if( TVPP ) 
			{
				if( TVPP.LinkedNormalPathPoint ) 
				{
					AITarget = TVPP.LinkedNormalPathPoint.transform;
				}
				if( AITarget != null )
				{					
					Real.GetComponent<RALNEVAN.OneClickCarCreator.CarController>().SetTarget(AITarget);
					totalDistanceToNextTarget = Vector3.Distance(transform.position,AITarget.transform.position);
				}
			}

			if( firstDetectionTime > 0.0f ) return;
			// Only the first matching branch runs, so this order decides which reaction wins when
			// a collider carries several of these components.
			if( col.GetComponent<CarTrafficVehicle>() && !this.gameObject.Equals(col.gameObject) ) 
			{
				float angle = RALNEVAN.Basics.BasicFunctions.GetAngleBetweenTwoVector(transform.forward,col.transform.forward);
				SetCannotBeMovedBySplineCounterByAngle(angle);
			}
			else if( col.GetComponent<GenericTrafficVehicleImpostor>() && !col.GetComponent<GenericTrafficVehicleImpostor>().CarController.Equals(carController) ) 
			{
				float angle = RALNEVAN.Basics.BasicFunctions.GetAngleBetweenTwoVector(transform.forward,col.transform.forward);
				SetCannotBeMovedBySplineCounterByAngle(angle);
			}
			else if( col.GetComponent<RALNEVAN.Generic.GenericObstacleBase>() ) 
			{
				canotBeMovedBySplineCounter=timeBeforeContinueInTheSpline;
			}
			else if( col.GetComponent<RALNEVAN.Characters.FirstPerson.RALNEVANFirstPersonController>() ) 
			{
				canotBeMovedBySplineCounter=timeBeforeContinueInTheSpline;
			}
			else if( col.GetComponent<RALNEVAN.OneClickCarCreator.CarController>() ) 
			{
				MakeItReal("CarTrafficVehicle -> OnTriggerStayExtended B");
			}
			else if( col.GetComponent<GenericTrafficLight>() ) 
			{
				if( col.GetComponent<GenericTrafficLight>().GetRed() ) 
				{
					canotBeMovedBySplineCounter=timeBeforeContinueInTheSpline;
				}
			}
			else if( col.GetComponent<NonStopZone>() || col.GetComponent<ScaryZone>() ) 
			{
			}
			else 
			{
				// Fallback: climbs from the collider through its ancestors looking for a
				// CarController, and touching any car other than this one's own switches to real
				// mode.
				RALNEVAN.OneClickCarCreator.CarController curCarController = RALNEVAN.OneClickCarCreator.BasicFunctions.GetParentCarController( col.transform );
				if( curCarController && !curCarController.Equals(carController) ) 
				{
					MakeItReal("CarTrafficVehicle -> OnTriggerStayExtended C");
				}
			}
		}

		void SetCannotBeMovedBySplineCounterByAngle( float angle )
		{
			// With angle priority on, only vehicles whose heading is strictly within 45 degrees of
			// ours pause this car: an angle of 30 pauses it and 90 does not. With priority off,
			// any vehicle pauses it.
			if( TrafficVehicleHandler.Singleton.vehiclePriorityByAngle ) 
			{
				if( (angle<45.0f)&&(angle>-45.0f) ) 
				{
					canotBeMovedBySplineCounter=timeBeforeContinueInTheSpline;
				}
			}
			else
			{
				canotBeMovedBySplineCounter=timeBeforeContinueInTheSpline;
			}
		}

		protected override void UpdateExtended()
		{
			firstDetectionTime-=Time.deltaTime;			
		}

		protected override void ReceiveHitExtended( Vector3 origin, Vector3 direction, float damage, float speed )
		{
			
		}	
	}
}
