/*
 * Runs a motorbike each frame. Button and joystick input becomes a throttle value (-100..100), a
 * steer value and a turbo flag, which then pass through gear choice, wheel-collider handling,
 * engine RPM and torque, and sound. Update calls these steps in a fixed order because each step
 * leaves values for a later one: HandleWheels sums rpm and engineWheels for HandleEngine, and
 * HandleEngine's actualTorque is applied by HandleTorque. The crashed flag frees the rigidbody's
 * rotation and swaps each WheelCollider for the wheel's own collider. AwakeExtended must run
 * first, building the two-wheel list (front steers, back drives) and setting suspension and
 * friction.
 */
using UnityEngine;
using RALNEVAN.Generic;
using RALNEVAN.Basics;
using RALNEVAN.OneClickWeaponCreator;
using RALNEVAN.SpecialInput;

namespace RALNEVAN.OneClickMotorbikeCreator
{
	public class MotorbikeController : GenericVehicleController
	{
		/// <summary>
		/// The camera is told to stop following while the bike is crashed.
		/// </summary>
		public override bool GetCameraUpdateAllowed()
		{
			return !this.crashed;
		}

		public bool GetIsGrounded()
		{
			return this.isGrounded;
		}

		/// <summary>
		/// Rebuilt each frame in HandleWheels. It is true only when both wheels have a counted
		/// ground hit, and the front wheel counts only when there is no wheelie, so any wheelie
		/// reads as not grounded.
		/// </summary>
		private bool isGrounded;
		
		private  Quaternion SteerRotation=Quaternion.identity;
		private  Quaternion mainBodyRotation=Quaternion.identity;
		private  Quaternion rollCorrection=Quaternion.identity;
		
		private float steer=0;
		private float smoothSteer=0;
		public float wheelRadius=0.3f;
		public float wheelWeight=1000;
		public float wheelDistance=.20f;
		
		private float speed;
		public float Speed
		{
			get
			{
				return this.speed;	
			}	
		}
			
		public float Steer
		{
			get
			{
				return this.steer;	
			}	
		}
		
		float curTorque=100;
		float powerShift=100;
		
		/// <summary>
		/// Index into gearList: 0 is reverse (the negative ratio) and 1 to 5 are forward gears.
		/// </summary>
		int actualGear=1;
		
		public bool crashingAllowed;
		public float speedToCrash=60;
		bool crashed=false;
		public float timeToRestoreAfterACrash=5;
		
		float engineRPM;
		int engineWheels;
		bool floorContact;
		Rigidbody myRigidbody;
		MotorbikeWheel[] wheelList;
		int wheelIndex;
		int currentWheel;
		float engineRotation;
		
		public Transform MainBody;
		
		public Transform bikeSteer;
		public Transform frontWheel;
		public Transform backWheel;
		public Transform bikeFrontal;
		public Transform bikeBack;
		bool brake;
		AudioSource actualAudioSource;
		bool accelerateButton;
		bool brakeButton;
		bool toleftButton;
		bool toRightButton;
		bool shifting;
		float stiffness = 1;
		public float enginePower=120;
		public float engineLimit=6000;
		bool shift;
		public float brakeForce=8000;
		public float accelerationAndBrakeSpeed=400;
		public float slipBrakeForce=3;
		float slip;
		bool changeGear;
		public float maxSteerAngle=30;
		float speedBeforeTorque=10;
		public float maxAllowedTurn=1.5f;
		public float springForce= 35000;
		public float damperForce=4000;
		
		float actualTorque;
		float rpm;
		float wantedRPM;
		float actualAcceleration;
		
		float actualWheelie;
		public float maxWheelie=40;
		public float wheelieSpeed=30;
		
		/// <summary>
		/// Gear ratios that scale both engine RPM (as an absolute value) and torque. The negative
		/// first entry makes reverse torque negative.
		/// </summary>
		float[] gearList={-15,12,7,5,4,3};
		/// <summary>
		/// Used as the rigidbody centre of mass while not crashed. HandleWheels may move its z to
		/// make the bike wobble.
		/// </summary>
		Vector3 gearsBase= new Vector3(0,-.5f,0);
		bool automaticGears=true;
		
		float decreaseGearRPM=1500;
		float increaseGearRPM=4000;
		float RPMWhenMotorbikeIsIdle=700;
		
		float shiftChangeForce=150;
		public AudioSource drivingSound;
		public AudioSource crashingSound;
		public AudioSource turboSound;
		public AudioSource gearChangeSound;
		float timeBeforeChangeGear;
		float inverseRotation;

		float wheelieRotation;
		
		public bool CrashState
		{
			set
			{
				this.crashed=value;
			}
			get
			{
				return this.crashed;
			}
		}
		
		void CatchNewJoystickActions()
		{
			if (RALNEVANNewJoystick.Singleton)
			{
				if (RALNEVANNewJoystick.Singleton.JoystickInput.x < 0)
				{
					this.toleftButton=true;
				}
				if (RALNEVANNewJoystick.Singleton.JoystickInput.x > 0)
				{
					this.toRightButton=true;
				}
			}
		}
		
		void UpdateControls()
		{	
			// Speed is the velocity magnitude times 4. Every speed threshold below (1, 5, 10, 50,
			// 150) is in this unit.
			speed=myRigidbody.velocity.magnitude*4;
			
			if(crashed)
			{
				// A crashed bike may tumble freely about its own origin. Otherwise Z rotation is
				// frozen so it stays upright on the lowered centre of mass.
				myRigidbody.constraints=RigidbodyConstraints.None;
				myRigidbody.centerOfMass=Vector3.zero;		
			}
			else
			{
				myRigidbody.constraints=RigidbodyConstraints.FreezeRotationZ;
				myRigidbody.centerOfMass=gearsBase;		
			}
	

			// Input flags are cleared each frame so that they reflect only this frame's buttons.
			shift=false;
			brake=false;
			accelerateButton=false;
			brakeButton=false;
			toleftButton=false;
			toRightButton=false;
			
			if(!crashed)
			{
				// Accel wins over Brake, and Left wins over Right among the buttons. A joystick
				// push can still add the other direction.
				if(RALNEVANCrossPlatformInputManager.GetButton("Accel"))
				{
					accelerateButton=true;
					
				}
				else
				{
					if(RALNEVANCrossPlatformInputManager.GetButton("Brake"))
					{
						brakeButton=true;
					}
				}
				
				if(RALNEVANCrossPlatformInputManager.GetButton("Left"))
				{
					toleftButton=true;
				}
				else
				{
					if(RALNEVANCrossPlatformInputManager.GetButton("Right"))
					{
						toRightButton=true;	
					}
				}
				CatchNewJoystickActions();
				
					steer=0;
				
				brake=false;
				shift=Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
				
				if(this.toleftButton)
				{
					steer=-1;
				}
				// When both left and right are set, right is checked last, so steer ends up as 1.
				if(this.toRightButton)
				{
					steer=1;
				}
				
				// Throttle drops any negative value to 0, then climbs at accelerationAndBrakeSpeed
				// per second up to 100. Example: 400 per second at 60 fps adds about 6.7 per frame
				// and reaches 100 in 0.25 s. Brake mirrors this down to -100, and with neither
				// button the value is 0.
				if(accelerateButton)
				{
					if(this.actualAcceleration<0)
					{
						this.actualAcceleration=0;
					}
					actualAcceleration+=this.accelerationAndBrakeSpeed*Time.deltaTime;
					
					if(this.actualAcceleration>100)
					{
						this.actualAcceleration=100;	
					}
				}
				else
				{
					if(this.brakeButton)
					{	
						if(this.actualAcceleration>0)
						{
							this.actualAcceleration=0;
						}
						actualAcceleration-=this.accelerationAndBrakeSpeed*Time.deltaTime;
						
						if(this.actualAcceleration<-100)
						{
							this.actualAcceleration=-100;	
						}
					}
					else
					{
						this.actualAcceleration=0;
					}
				}
			}
			else
			{
					steer=0;
			}
		}
		
		public void IncreaseGear()
		{
			float currentTime=Time.timeSinceLevelLoad;
			// A cooldown blocks gear changes until timeBeforeChangeGear. An upshift sets 1 s of
			// cooldown, a downshift 0.1 s.
			if(currentTime<this.timeBeforeChangeGear)
			{
				return;
			}
			// The top gear is gearList.Length-1, which is 5 for the six ratios.
			if(actualGear<gearList.Length-1)
			{
				if(this.gearChangeSound)
				{
					if(!this.gearChangeSound.isPlaying)
					{
						this.gearChangeSound.GetComponent<AudioSource>().Play();
					}
				}
				actualGear++;	
				timeBeforeChangeGear=currentTime+1;
			}
		}
		
		public void DecreaseGear()
		{
			float currentTime=Time.timeSinceLevelLoad;
			if(currentTime<this.timeBeforeChangeGear)
			{
				return;
			}
			
			if(actualGear>0)
			{
				if(this.gearChangeSound)
				{
					if(!this.gearChangeSound.isPlaying)
					{
						this.gearChangeSound.GetComponent<AudioSource>().Play();
					}
				}
				actualGear--;	
				timeBeforeChangeGear=currentTime+.1f;
			}
		}
		
		void HandleTorque()
		{
			// Motor torque on a driven wheel is cut while its collider rpm exceeds wantedRPM, or
			// while in reverse above speedBeforeTorque. Otherwise torque keeps 90% of its old
			// value plus actualTorque.
			foreach(MotorbikeWheel wheel in wheelList)
			{
				if(wheel.drive)
				{
					if(Mathf.Abs(wheel.collider.rpm)>Mathf.Abs(wantedRPM) || (actualGear==0 && speed>speedBeforeTorque))
					{
						
						wheel.collider.motorTorque=0;	
						
					}
					else
					{
						wheel.collider.motorTorque=wheel.collider.motorTorque*.9f+actualTorque*1;
						
					}
				}
				
				// Steering narrows with speed. With maxSteerAngle 30 and speed 90, the divisor is
				// 3, so a wheel with maxSteer 30 turns 10°. Below speed 30 the divisor stays at 1.
				float steerDivisor = Mathf.Clamp(speed/maxSteerAngle, 1, maxSteerAngle);
			
				wheel.collider.steerAngle=steer*(wheel.maxSteer/steerDivisor);	
			}
		}
		
		void HandleEngine()
		{
			// rpm holds the sum over driven wheels from HandleWheels; it is divided here to give
			// an average.
			if(engineWheels>1)
			{
				rpm=rpm/engineWheels;
			}
			
			// Engine RPM moves 5% per frame toward |average wheel rpm × gear ratio|.
			engineRPM=engineRPM*.95f+.05f*Mathf.Abs(rpm*gearList[actualGear]);	
			
			// Passing the limit drops engine RPM 500 below it, e.g. 6000 gives 5500.
			if(engineRPM>engineLimit)
			{
				engineRPM=engineLimit-500;
					
			}
			
			
		
			// Engine RPM is turned into an index into the performance table by its step size, then
			// clamped to the table's bounds.
			int performanceIndex=(int)(engineRPM/BasicDefines.gearToEnginePerformanceHashStep);
			
			if(performanceIndex>=BasicDefines.gearToEnginePerformanceHash.Length){
				performanceIndex=BasicDefines.gearToEnginePerformanceHash.Length-1;
			}
			if(performanceIndex<0)
			{
				performanceIndex=0;
			}
			
			
			actualTorque=curTorque*gearList[actualGear]*BasicDefines.gearToEnginePerformanceHash[performanceIndex];
		}
		
		void HandleGears()
		{
			// These per-frame accumulators are reset here, before HandleWheels fills them again.
			rpm=0;
			engineWheels=0;
			floorContact=false;
			currentWheel=0;
			
			if(automaticGears)
			{
				// Automatic shifting works like this. Braking in gear 1 at speed below 1 selects
				// reverse, and throttle in reverse below speed 5 selects gear 1. Otherwise the
				// bike shifts up above increaseGearRPM under throttle at speed over 10, and shifts
				// down below decreaseGearRPM, but never below gear 1 this way.
				if(actualGear==1 && this.actualAcceleration<0)
				{
					if(this.speed<1)
					{
						DecreaseGear();	
					}
				}
				else
				{
					if(actualGear==0 && this.actualAcceleration>0)
					{
						if(this.speed<5)
						{
							IncreaseGear();
						}
					}
					else
					{
						if(engineRPM>increaseGearRPM && this.actualAcceleration>0 && speed>10 && !brake)
						{
							this.IncreaseGear();
						}	
						else
						{
							if(engineRPM<decreaseGearRPM && actualGear>1)
							{
								DecreaseGear();
							}
						}
					}
				}
			}
			
			if(actualGear==0)
			{
				// In reverse below speed 150 (gearList[0] × -10), the sign of this frame's
				// throttle value is flipped.
				if(speed<gearList[0]*-10)
				{
					this.actualAcceleration=-this.actualAcceleration;
				}	
			}
			
			// Target RPM takes 10% of the new demand plus 90% of its old value. Full throttle adds
			// 60000 per frame with the default limit and settles toward 600000. HandleWheels may
			// zero it later in the same frame.
			wantedRPM=engineLimit*actualAcceleration*.1f+wantedRPM*.9f;
		}
		
		void HandleSound()
		{
			if(actualAudioSource)
			{//Change this part to adapt the sound to the motorbikes sounds!
				// Pitch is 1 at idle RPM and 2 at increaseGearRPM, clamped to the range 1 to 10.
				float pitch=Mathf.Clamp(1+(engineRPM-this.RPMWhenMotorbikeIsIdle)/(this.increaseGearRPM-this.RPMWhenMotorbikeIsIdle),1,10);
				actualAudioSource.pitch=pitch;
				
				// Volume moves by 0.01 per frame toward a throttle-based target, and the result is
				// capped at 0.1.
				actualAudioSource.volume=Mathf.MoveTowards(actualAudioSource.volume,0.1f*(.5f+Mathf.Abs(actualAcceleration)),0.01f);
				if(actualAudioSource.volume>0.1f)
				{
					actualAudioSource.volume=0.1f;	
				}
			}
		}		
		
		void ApplyWheelie()
		{
			// A roll between 90° and 270° counts as upside down, so roll correction aims at 180°
			// instead of 0°.
			this.inverseRotation=this.transform.eulerAngles.z>90 && this.transform.eulerAngles.z<270?180:0;
			// The wheelie angle is clamped before this frame's step, grows at wheelieSpeed per
			// second during turbo, and falls back twice as fast.
			actualWheelie=Mathf.Clamp(actualWheelie,0,this.maxWheelie);
			if(shifting)
			{
				actualWheelie=actualWheelie+this.wheelieSpeed*Time.deltaTime;
			}
			else
			{
				actualWheelie=Mathf.MoveTowards(actualWheelie,0,this.wheelieSpeed*2*Time.deltaTime);
			}
			
			mainBodyRotation=Quaternion.Euler(-actualWheelie,0,this.inverseRotation-this.transform.localEulerAngles.z+(engineRotation));	
			rollCorrection=Quaternion.Euler(0,0,(this.inverseRotation-this.transform.localEulerAngles.z));
			// The rigidbody's roll is cancelled each frame. The visible body gets the wheelie
			// pitch and the steering lean instead.
			myRigidbody.MoveRotation(myRigidbody.rotation*rollCorrection);
			this.MainBody.localRotation=mainBodyRotation;
		}
		
		void HandleSteer()
		{
			// smoothSteer eases toward steer × -maxSteerAngle.
			this.smoothSteer=Mathf.LerpAngle(smoothSteer,steer*-this.maxSteerAngle,Time.deltaTime*10);
			
			// The lean grows with speed up to 100. Example: at speed 50 with full right steer, the
			// target is -30 × 1.5 × 0.5 = -22.5°.
			this.engineRotation=Mathf.LerpAngle(engineRotation,smoothSteer*this.maxAllowedTurn*Mathf.Clamp(this.speed/100.0f,0,1),Time.deltaTime*5);
			
			if(this.bikeSteer)
			{				
				// The handlebar follows the front collider's steer angle. HandleTorque sets that
				// angle later in Update, so the handlebar shows the previous frame's value.
				bikeSteer.localRotation=SteerRotation*Quaternion.Euler(0, wheelList[0].collider.steerAngle,0);
			}
			
			if(!this.crashed)
			{
				this.ApplyWheelie();
			}else
			{
				// A crashed bike's body returns to its rest rotation and loses any wheelie.
				this.MainBody.localRotation=Quaternion.identity;
				this.actualWheelie=0;
			}
		}
		
		void HandleWheels()
		{				
			foreach(MotorbikeWheel wheel in wheelList)
			{
				if(wheel.drive)
				{
					if(brake && actualGear<2)
					{
						rpm=rpm+this.actualAcceleration*RPMWhenMotorbikeIsIdle;
						if(rpm>1)
						{
							gearsBase.z=Mathf.PingPong(Time.time*(actualAcceleration*10),.5f)-.25f;			
						}
						else{
							gearsBase.z=0;	
						}
					}
					else
					{
						// Each driven wheel adds its collider rpm to the sum and is counted, so
						// HandleEngine can average them.
						rpm=rpm+wheel.collider.rpm;	
					}
						
					engineWheels++;
				}
				
				// When crashed, the WheelCollider is disabled and the wheel's own Collider takes
				// over, so the wheel rolls as a solid body.
				if(crashed)
				{
					wheel.collider.enabled=false;
					wheel.wheel.GetComponent<Collider>().enabled=true;
				}
				else
				{	
					wheel.collider.enabled=true;
					wheel.wheel.GetComponent<Collider>().enabled=false;
				}
				
				if(brake || actualAcceleration<0)
				{
					if(+actualAcceleration<0 || (brake && wheel==wheelList[1]))
					{
						if(brake && actualAcceleration>0)
						{
							slip=Mathf.Lerp(slip,slipBrakeForce,actualAcceleration*.01f);
						}
						else
						{
							// While braking, slip eases toward 1 when moving and toward 0 near
							// standstill. A low slip raises the back wheel's friction stiffness
							// below.
							if(speed>1)
							{
								
								slip=Mathf.Lerp(slip,1,.002f);
							}
							else
							{
								slip=Mathf.Lerp(slip,0,.02f);	
							}
						}
						
						// Zeroing wantedRPM after HandleGears set it means HandleTorque cuts motor
						// torque this frame on any turning driven wheel.
						wantedRPM=0;
						
						wheel.collider.brakeTorque=brakeForce;
						// The spin angle is set back to the one saved on the last frame without
						// braking.
						wheel.rotation=wheelieRotation;
					}
				}else
				{
					// With no throttle, a 1000 brake torque holds the bike; under throttle there
					// is none.
					wheel.collider.brakeTorque=(actualAcceleration==0)?1000:0;
					slip=Mathf.Lerp(slip,1,.02f);
					wheelieRotation=wheel.rotation;

				}
				
				WheelFrictionCurve forwardCurve=wheel.collider.forwardFriction;
				
				if(wheel==wheelList[1])
				{
					// Only the back wheel's friction follows slip. Example: slip 0.5 with
					// stiffness 1 gives stiffness 2 both forward and sideways.
					forwardCurve.stiffness=stiffness/slip;
					wheel.collider.forwardFriction=forwardCurve;
					
					WheelFrictionCurve sideCurve=wheel.collider.sidewaysFriction;
					sideCurve.stiffness=stiffness/slip;
					wheel.collider.sidewaysFriction=sideCurve;
				}
				
				// Turbo, once a frame with the driven wheel: holding shift above gear 1 and speed 50
				// spends powerShift down to 0; it must recover above 20 before it can be used again.
				if(wheel.drive && shift && actualGear>1 && speed>50 && changeGear)
				{
					shifting=true;
					if(powerShift==0)
					{
						changeGear=false;
					}
					powerShift=Mathf.MoveTowards(powerShift,0,Time.deltaTime*10);
				
					if(turboSound)
					{
						turboSound.volume=Mathf.Lerp(turboSound.volume,.5f,Time.deltaTime*10);
						if(!turboSound.isPlaying)
						{
							turboSound.GetComponent<AudioSource>().Play();	
						}
					}
					// While turbo reserve remains, torque uses shiftChangeForce (150) instead of
					// enginePower (120). The reserve drains at 10 per second, so a full 100 lasts
					// 10 s, and refills at 5 per second.
					curTorque=(powerShift>0)?this.shiftChangeForce:enginePower;
				}
				else if(wheel.drive)
				{
					shifting=false;
					if(powerShift>20)
					{
						changeGear=true;
					}
					if(turboSound)
					{
						turboSound.volume=Mathf.MoveTowards(turboSound.volume,0,Time.deltaTime*2);
						if(turboSound.volume==0)
						{
							turboSound.Stop();	
						}
					}
					powerShift=Mathf.MoveTowards(powerShift,100,Time.deltaTime*5);
					curTorque=enginePower;
				}
				
				// Spin is rpm × 360 / 60 degrees per second, wrapped into 0..360. Example: 60 rpm
				// turns 360° per second.
				wheel.rotation=Mathf.Repeat(wheel.rotation+Time.deltaTime*wheel.collider.rpm*360/60, 360);
				wheel.wheel.localRotation=Quaternion.Euler(wheel.rotation,0,0);
				
				Vector3 localPosition=wheel.axle.localPosition;
				bool wheelOnGround=false;
				WheelHit hit;
				if(wheel.collider.GetGroundHit(out hit))
				{							
					// The back wheel always counts a ground hit; the front counts one only with no
					// wheelie.
					if(wheel==wheelList[1] || (wheel==wheelList[0] && actualWheelie==0))
					{
						// The axle moves by the gap between the wheel centre and the hit point
						// less the radius, limited to ±wheelDistance around its start height.
						localPosition.y-=Vector3.Dot(wheel.wheel.position-hit.point, transform.TransformDirection(0, 1f, 0))-wheel.collider.radius;
						localPosition.y=Mathf.Clamp(localPosition.y, wheel.startPos.y-wheelDistance,wheel.startPos.y+wheelDistance);
						floorContact=floorContact || wheel.drive;
						
						if(!crashed)
						{
							myRigidbody.angularDrag=10;
						}
						else
						{
							myRigidbody.angularDrag=0;
						}
						// The first wheel sets it; a later wheel on the ground keeps an earlier
						// airborne wheel's false.
						isGrounded=(currentWheel==0) || isGrounded;
						wheelOnGround=true;
					}
				}
				
				if(!wheelOnGround)
				{
					this.isGrounded=false;
					
					// A wheel without a counted hit hangs at full extension. The body loses
					// angular drag and gets an extra downward push.
					localPosition.y=wheel.startPos.y-wheelDistance;
					myRigidbody.angularDrag=0;
					myRigidbody.AddForce(0f,-1000f,0f);
				}
				
				currentWheel++;
				
				wheel.axle.localPosition=localPosition;
			}
		}

		protected override void AwakeExtended()
		{//Extended function to insert some specific behavior for automobiles!!
			// Marks this controller as a motorbike for the generic vehicle base class.
			this.VehicleControllerType=GenericVehicleController.cVehicleControllerType.motorbike;
			actualAudioSource=this.GetComponent<AudioSource>();
			
			//GetRigidbody		
			myRigidbody = transform.GetComponent<Rigidbody>();		
		
			// The handlebar's rest rotation, which HandleSteer composes the steer angle onto.
			SteerRotation=bikeSteer.localRotation;
		
			// Index 0 must be the front (not driven, steers up to maxSteerAngle) and index 1 the
			// back (driven, no steer). The friction, wheelie and grounding code depends on this
			// order.
			wheelList=new MotorbikeWheel[2];
			wheelList[0]=(MotorbikeWheel.SetWheelComponent(ref wheelIndex, transform, frontWheel, bikeFrontal, false, maxSteerAngle, bikeFrontal.localPosition.y));
			wheelList[1]=(MotorbikeWheel.SetWheelComponent(ref this.wheelIndex, this.transform, this.backWheel, this.bikeBack, true, 0, this.bikeBack.localPosition.y));
			// Colliders are centred on the bike's mid-plane by zeroing local x.
			wheelList[0].collider.transform.localPosition=new Vector3(0,wheelList[0].collider.transform.localPosition.y,wheelList[0].collider.transform.localPosition.z);
			wheelList[1].collider.transform.localPosition=new Vector3(0,wheelList[1].collider.transform.localPosition.y,wheelList[1].collider.transform.localPosition.z);
			
			foreach(MotorbikeWheel wheel in wheelList)
			{
				// Both wheels get the same suspension, radius, mass and friction curves, starting
				// at base stiffness 1.
				wheel.collider.suspensionDistance=wheelDistance;
				JointSpring jointSpringActual=wheel.collider.suspensionSpring;
				jointSpringActual.spring=this.springForce;
				jointSpringActual.damper=this.damperForce;
				wheel.collider.suspensionSpring=jointSpringActual;
				wheel.collider.radius=wheelRadius;
				wheel.collider.mass=wheelWeight;
				WheelFrictionCurve curve=wheel.collider.forwardFriction;
				curve.asymptoteValue=.5f;
				curve.extremumSlip=.4f;
				curve.asymptoteSlip=.8f;
				curve.stiffness=stiffness;
				wheel.collider.forwardFriction=curve;
				
				curve=wheel.collider.sidewaysFriction;
				curve.asymptoteValue=.75f;
				curve.extremumSlip=.2f;
				curve.asymptoteSlip=.5f;
				curve.stiffness=stiffness;
				wheel.collider.sidewaysFriction=curve;
			}
		}
		
		public void OnCollisionEnter(Collision collision)
		{
			// The crash sound plays on every collision start, whether or not the bike is in the
			// crashed state.
			if(crashingSound)
			{
				crashingSound.Play();	
			}
		}
		
		void Update()
		{
			UpdateControls();		
			HandleSteer();
			HandleGears();
			HandleWheels();
			HandleEngine();
			HandleTorque();
			HandleSound();
		}	
	}
}
