/*
 * Drives one shooter character, either the player or an AI, through one per-frame update that
 * covers input, navigation AI, a weapon state machine, camera effects and third-person animation.
 * Load runs once from Start and must finish before any update: it finds named child objects,
 * builds the weapon instances from prefabs and fills pools of bullets, grenades and missiles.
 * After that, selectedWeapon indexes weaponList for every weapon query. weaponState picks the
 * first-person clip name, which is built from actualAnimationName and actionSufix. Every started
 * character joins the static MainCharacterList, which the AI scans each frame for its nearest
 * opponent.
 */
using UnityEngine;

using System.Collections.Generic;

using RALNEVAN.Basics;
using RALNEVAN.Characters.FirstPerson;
using RALNEVAN.SpecialInput;
using RALNEVAN.UI;
using RALNEVAN.Generic;
using GoogleMobileAds.Api;
using System;

namespace RALNEVAN.OneClickWeaponCreator
{
	/// <summary>
	/// Each instance is either player-driven or AI-driven, chosen by the inherited AIEnabled flag.
	/// Most input handling is skipped when AIEnabled is set, and AI shots arrive through
	/// forceShootThisFrame instead.
	/// </summary>
	public class MainCharacter : GenericMainCharacter
	{
		/// <summary>
		/// Clip names are built as prefix, family and suffix; for example "Weapon_" + "Rifle" +
		/// "Guard" gives "Weapon_RifleGuard". The Animation component must hold clips with these
		/// exact names.
		/// </summary>
		const string MAIN_CHARACTER_WEAPONS_ANIMATION_PREFIX 	= "Weapon_";

		/// <summary>
		/// UpdateWeaponStates plays "Weapon_All" in place of the state's own clip while the weapon
		/// is lowered, the camera is not at rest, a bazooka clip is chosen without a bazooka, or
		/// the character was just enabled.
		/// </summary>
		const string MAIN_CHARACTER_WEAPONS_ANIMATION_ALL 		= MAIN_CHARACTER_WEAPONS_ANIMATION_PREFIX+"All";

		const string GUARD_ANIMATION_SUFIX						= "Guard";
		const string SHOOT_ANIMATION_SUFIX						= "Shoot";

		/// <summary>
		/// Animator layer indices. Layer 0 takes the leg (down part) state name and layer 1 the
		/// upper-body state name, both chosen through SetAnimationNameByLayer.
		/// </summary>
		const int DOWN_PART_LAYER								= 0;
		const int UP_PART_LAYER									= 1;

		/// <summary>
		/// Values stored in actualAnimationName. EnableOrDisableRenderers compares against them to
		/// decide which first-person weapon base is shown.
		/// </summary>
		const string RIFLE_NAME									= "Rifle";
		const string MACHINEGUN_NAME							= "Machinegun";
		const string BAZOOKA_NAME								= "Bazooka";

		/// <summary>
		/// Holds the non-AI character. Start, ChangeCharacter and every UpdateProtections set it,
		/// and OnDestroy clears it only while it still points at the destroyed instance.
		/// </summary>
		public static MainCharacter Singleton = null;
		/// <summary>
		/// Static, so it is shared by all instances and outlives scene objects until they remove
		/// themselves in OnDestroy. UpdateAI scans it to find targets.
		/// </summary>
		public static List<MainCharacter> MainCharacterList = new List<MainCharacter>();

		/// <summary>
		/// States of the first-person weapon machine. leaveWeapon lowers the weapon and takeWeapon
		/// raises it. The rifle guard and shoot pair serves basic gun, shotgun, rifle and grenade
		/// launcher, while machine gun and bazooka each have their own pair.
		/// </summary>
		enum WeaponState
		{
			leaveWeapon,
			takeWeapon,

			rifle_guard,
			RifleShoot,

			machinegun_guard,
			machinegun_shoot,

			bazooka_guard,
			bazooka_shoot
		}

		public enum cMainSpineRotationType
		{
			X,
			Y,
			Z
		}

		#region COMMON VARIABLES AND FUNCTIONS

		#region variables

		#region AI_VARIABLES
		
		/// <summary>
		/// Distances in world units, compared in UpdateAI with the horizontal distance to the
		/// target. Inside 13 the AI starts attacking, from 9 it runs, inside 6 it may shoot, and 5
		/// is passed to the agent as its stopping distance.
		/// </summary>
		public float AIDistanceToDetectUs			= 13;
		public float AIDistanceToRun				= 9;
		public float AIDistanceToShootUs			= 6;
		public float AIStoppingDistance				= 5;
		public float AIBaseOffset					= 1;
		
		public float AIWalkingSpeed					= 2;
		public float AIRunningSpeed					= 4;
		public float AIRotationSpeed				= 2;
		public float AIDispersionHandicap			= 1;
		
		/// <summary>
		/// When life is at or below this value, UpdateAI switches to scared mode. The check comes
		/// after the detection check, so fleeing overrides attacking in the same frame.
		/// </summary>
		public float AILifeToBecomeScared			= 25;


		[HideInInspector] public Transform			actualAITarget;

		/// <summary>
		/// Angle window in degrees between this character's forward and the direction from the
		/// target to it. Vector3.Angle returns at most 180, so in practice the test is angle &gt;
		/// 150, which means the target lies within about 30 degrees of straight ahead.
		/// </summary>
		Vector2 targetAngles = new Vector2(150,190);
		
		enum cAIMode
		{
			quiet,
			scared,
			attacking
		}
		
		/// <summary>
		/// Persists across frames. Once set to attacking it stays so until the target is lost, the
		/// AI becomes scared, or the character dies.
		/// </summary>
		cAIMode AIMode = cAIMode.quiet;
		
		/// <summary>
		/// Added in LoadAI only for AI characters and null otherwise. Code that reads it first
		/// checks AIEnabled or tests the reference.
		/// </summary>
		NavMeshAgent AIAgent;
		
		#endregion

		#region INHERITATED VARIABLES

		GameObject 							misilsContainer;

		GameObject 							FirstPersonCamera;
		Transform 							PlayerContainer;
		Transform 							PlayerAim;

		GameObject 							MainMesh;
		GameObject							CharacterRigidBody;

		Vector3								PlayerContainerBasePosition;
		Vector3								PlayerAimOriginalLocalPosition;

		/// <summary>
		/// Hit cooldown in seconds. ReceiveAttack ignores damage while it is positive and sets it
		/// to 0.5 after every accepted hit.
		/// </summary>
		float								timerBetweenReceivedAttacks 		= 0.0f;

		bool								deadState							= false;
		float								life								= 100.0f;
		/// <summary>
		/// Starts at 1, so repositioning is also refused during roughly the first second after
		/// load.
		/// </summary>
		float 								repositionatePlayerDisabledThisFrameCounter 	= 1.0f;

		/// <summary>
		/// Each shot sets it to 2, so GetHaveRecenltyShooteed reports true for about two seconds
		/// after the last shot.
		/// </summary>
		float								lastTimeShootCounter				= 0;

		/// <summary>
		/// Scales the tremor spline before it offsets PlayerContainer. The spline point (0,-1,-1)
		/// becomes an offset of (0,-0.1,-0.1).
		/// </summary>
		float 								tremorMultiplier					= 0.1f;

		Vector3								cameraBasePosition					= Vector3.zero;
		GenericSplineFunction				cameraTremorSpline 					= null;

		/// <summary>
		/// UpdateDead moves these toward -1.61 and 80 while dead and back to 0 while alive.
		/// GetCameraInZeroPosition needs both at exactly 0, which the clamps guarantee once
		/// recovery completes.
		/// </summary>
		float 								cameraYOffset						= 0;		
		float 								cameraRotation						= 0;
		/// <summary>
		/// Chosen at random at each death as +1 or -1, so the death tilt rolls the camera to one
		/// side or the other.
		/// </summary>
		int								cameraRotationSign					= 1;

		#region commonVariables

		private object 						Playerco;
		#endregion

		#region managersVariables

		/// <summary>
		/// UpdateInputVariables copies these flags into the first-person controller every frame, so
		/// inspector changes take effect while playing.
		/// </summary>
		public bool 						enableManualJoystickToMoveCamera 	= true;
		public bool 						enableGyroscopeToMoveCamera 		= false;
		public bool 						enableManualJoystickToMoveCharacter	= true;
		public bool 						automaticForwardMovement			= false;
		public bool 						automaticShootOnEnemies				= false;

		public bool 						autoReloadSceneOnDead				= false;
		public float 						timeBeforeAutoReloadSceneOnDead 	= 4;

		#endregion

		#region cursorVariables

		public bool 						cursorEnabledInEditorMode;

		#endregion

		#endregion

		#region newAimVariables

		/// <summary>
		/// Field of view the camera returns to when not aiming. HandleWeaponAim moves toward it at
		/// aimSpeed degrees per second.
		/// </summary>
		public float 						defaultFov							= 40;

		public bool							useNewAimSystem						= false;

		/// <summary>
		/// With 200 degrees per second, zooming from the default 40 down to an aim FOV of 20 takes
		/// 0.1 seconds.
		/// </summary>
		float								aimSpeed  							= 200;
		bool								aimEnabled  						= false;
		
		/// <summary>
		/// timeBetweenAims debounces the aim toggle for 0.5 seconds. timeBeforeChangeAim is set to
		/// 0.5 on a weapon change and suspends the mesh rotation in HandleMainMeshMovement until it
		/// runs out.
		/// </summary>
		float 								timeBetweenAims						= 0.0f;
		float 								timeBeforeChangeAim					= 0.0f;
		
		/// <summary>
		/// Weapon sway state. Input sets mainMeshTargetRotation, which decays toward zero, and
		/// mainMeshActualRotation trails it. Both are applied on top of mainMeshBaseRotation.
		/// </summary>
		Quaternion 							mainMeshBaseRotation				= Quaternion.identity;
		Vector3 							mainMeshActualRotation				= Vector3.zero;
		Vector3 							mainMeshTargetRotation				= Vector3.zero;
		
		/// <summary>
		/// Looked up on the camera by the component type name "DepthOfField" and may stay null.
		/// When found, it is enabled only while aiming.
		/// </summary>
		MonoBehaviour						depthOfFieldScatter					= null;
		
		#endregion

		#region lightVariables

		public bool weapongLightShadowsEnabled;
		public float weaponLightIntensityMultiplier			= 1;

		/// <summary>
		/// Read from the scene light in FindSomeImportantObjects, so weaponLightIntensityMultiplier
		/// scales the authored intensity and does not replace it.
		/// </summary>
		float baseWeapongLightIntensity						= 1;

		Light WeapongLight;

		/// <summary>
		/// The muzzle light is lit while this is positive. ShowLight sets 0.05 seconds for bullets
		/// and grenades and 0.25 for missiles.
		/// </summary>
		float lightShowingCounter = 0;

		#endregion

		#region protection variables

		/// <summary>
		/// Seconds of continuous airtime. If the character lands after more than this,
		/// UpdateProtections applies lethal damage.
		/// </summary>
		float timeNotGroundedBeforeDie = 2;
		float notGroundedCounter = 0;

		#endregion

		#region soundVariables

		public List<AudioClip>				HitReceivedSoundList				= new List<AudioClip>();
		public AudioClip					sound_weDead;

		#endregion

		#region weaponStateVariables

		/// <summary>
		/// Gates both the aim toggle and all FOV and aim-offset handling in HandleWeaponAim.
		/// </summary>
		bool								AIM_ALLOWED							= true;

		/// <summary>
		/// Rewritten each frame by the weapon state. Joined with the prefix, the pair names the
		/// clip played at the end of UpdateWeaponStates.
		/// </summary>
		string								actualAnimationName					= RIFLE_NAME;
		string								actionSufix							= GUARD_ANIMATION_SUFIX;

		/// <summary>
		/// haveToGoToGuardState is set on weapon changes and makes guard states pass through
		/// leaveWeapon, which clears it. justEnabled is set in OnEnable and forces "Weapon_All" for
		/// one update. forceShootThisFrame is set by the AI or ForceShoot and consumed by the next
		/// UpdateWeaponStates.
		/// </summary>
		bool								haveToGoToGuardState;
		bool								justEnabled;
		bool								forceShootThisFrame;

		#endregion

		#region thirdPersonVariables

		/// <summary>
		/// Spine bone turned in LateUpdate by the negated camera pitch on the chosen axis, plus one
		/// of the three fix offsets picked from the current movement.
		/// </summary>
		public Transform					MainSpine;
		public cMainSpineRotationType		MainSpineRotationType				= cMainSpineRotationType.Z;
		public float						spineFixForForward;
		public float						spineFixForRunning;
		public float						spineFixForLateral;

		Quaternion							MainSpineOriginalRotation;
		Vector3								MainSpineRotation					= Vector3.zero;

		/// <summary>
		/// Found by child name in Load. Whether it exists is what ThirdPersonCameraEnabled reports,
		/// and that switches weapon visibility, camera offsets, shadow handling and hide speed
		/// between the two modes.
		/// </summary>
		Transform							ThirdPersonCharacter;
		Transform							ThirdPersonCharacterModel;
		Animator							thirdPersonAnimator;

		/// <summary>
		/// Arguments for the lower-layer CrossFade: a 0.1 second blend that starts the target state
		/// at normalized time 1.
		/// </summary>
		float								transitionDuration					= 0.1f;
		bool								alwaysPlayAnimations;
		float								normalizedTime						= 1;
		float								animationSpeed						= 1;

		/// <summary>
		/// While doingAnAttack or receivingShoot is set, the upper-body choice is overridden. Both
		/// clear once the upper layer passes normalized time 0.99. strikeAnimationIndex 0 to 2
		/// picks one of the three attack states.
		/// </summary>
		bool								doingAnAttack;
		bool								receivingShoot;
		int									strikeAnimationIndex;

		bool								actorAlwaysVissibleRenderer;
		int									cullingProtectionCounter			= 4;

		/// <summary>
		/// Reset to idle each frame in UpdateThirdPersonCamera and then overwritten by later
		/// checks, so the last assignment in a frame wins.
		/// </summary>
		string								downPartAnimationName;
		string								upPartAnimationName;

		/// <summary>
		/// Animator state names, which must match states in the character's Animator controller.
		/// </summary>
		string								ANIMATION_ATTACK_1					= "Attack_1";
		string								ANIMATION_ATTACK_2					= "Attack_2";
		string								ANIMATION_ATTACK_3					= "Attack_3";
		string								ANIMATION_RECEIVING_HIT				= "ReceiveHit";
		string								ANIMATION_IDLE_NORMAL				= "IdleNormal";
		string								ANIMATION_WALKING_FORWARD_NORMAL	= "WalkForwardNormal";
		string								ANIMATION_WALKING_BACKWARD_NORMAL	= "WalkBackwardNormal";
		string								ANIMATION_WALKING_LEFT_NORMAL		= "WalkStrafeLeft";
		string								ANIMATION_WALKING_RIGHT_NORMAL		= "WalkStrafeRight";
		string								ANIMATION_RUNNING_FORWARD_NORMAL	= "RunForwardNormal";
		string								ANIMATION_PISTOL_ARMED				= "PistolArmed";
		string								ANIMATION_RIFLE_ARMED				= "RifleArmed";
		string								ANIMATION_BAZOOKA_ARMED				= "BazookaArmed";
		string								ANIMATION_FALLING					= "Falling";

		#endregion

		#region weaponVariables

		public GameObject					genericMisil;
		public GameObject					genericBullet;
		public GameObject					genericGrenade;

		/// <summary>
		/// CreateWeapons instantiates the prefabs into weaponList in the same order. selectedWeapon
		/// must stay within 0 and weaponList.Count - 1, and the list must not be empty, since
		/// nearly every weapon query indexes it directly.
		/// </summary>
		public List<GenericWeapon>			weaponPrefabList					= new List<GenericWeapon>();
		List<GenericWeapon>					weaponList							= new List<GenericWeapon>();

		/// <summary>
		/// Named scene children. CreateWeapons clears their own meshes and uses them as parents or
		/// show and hide switches for the instantiated weapon models.
		/// </summary>
		GameObject							WeaponBase_Rifle;
		GameObject							WeaponBase_BasicGun;
		GameObject							WeaponBase_ShotGun;
		GameObject							WeaponBase_MachineGun;
		GameObject							WeaponBase_Bazooka;

		GameObject							Bullet;
		GameObject							FlashOne;
		GameObject							MeshToTexturize;

		public int							selectedWeapon;

		WeaponState							weaponState							= WeaponState.takeWeapon;

		float								counterShootingBazooka;
		float								timerBetweenWeaponChange;
		/// <summary>
		/// The lowered weapon sits at weaponBasePositionY - 4. Leaving and taking move between that
		/// height and the base height.
		/// </summary>
		float								weaponOffsetPositionY				= -4;
		float								weaponBasePositionY;
		Vector3								WeaponPosition;

		/// <summary>
		/// Grows by deltaTime only while fire is held in a shoot state and is reset by every shot.
		/// Comparing it with ShootMinTime sets the fire rate.
		/// </summary>
		float								counterBetweenShoots;
		/// <summary>
		/// Timing for one bazooka shot: the missile leaves once, after 0.35 seconds of the shoot
		/// clip, guarded by misilHasToBeShooted.
		/// </summary>
		float								counterBeforeShotingMisil;
		bool								misilHasToBeShooted					= true;

		List<GameObject>					misilList							= new List<GameObject>();

		/// <summary>
		/// Both restart on each recoil-gated rifle shot. The next such shot waits until both report
		/// EndState, so the recoil duration also limits fire rate.
		/// </summary>
		GenericSplineFunction				splineForRecoilPosition;
		GenericSplineFunction				splineForRecoilRotation;

		/// <summary>
		/// Ring buffer of pooled bullets. The index wraps to 0 after the last entry, and a bullet
		/// still in flight is simply reused.
		/// </summary>
		List<GenericPhyBullet>				phyBulletList						= new List<GenericPhyBullet>();
		int									actualPhyBulletIndex;

		List<GenericPhyGrenade>				phyGrenadeList						= new List<GenericPhyGrenade>();
		int									actualPhyGrenadeIndex;

		#endregion

		#region otherVariables

		/// <summary>
		/// Power runs from 0 to 100. It drains while bullet time is on and recharges only after a 9
		/// second delay once it is off.
		/// </summary>
		bool								bulletTimeEnabled;
		float								bulletTimePower						= 100;
		float								timeBeforeReloadingBulletTime		= 9;

		Light								spotlight;

		public Texture						mainTexture;
		public Texture						secondaryTexture;

		/// <summary>
		/// Recorded at Load and restored by ReposionatePlayerToBase.
		/// </summary>
		Vector3								basePosition						= Vector3.zero;
		Quaternion							baseRotation						= Quaternion.identity;

		Animation							meshAnimation;

		RALNEVANFirstPersonController			actualRALNEVANFirstPersonController;
		CharacterController					actualCharacterController;

		#endregion

		#endregion

		#region functions

		#region AI_FUNCTIONS

		/// <summary>
		/// For AI characters only: hides the first-person camera, disables any NavMeshObstacle on
		/// the object, then adds a NavMeshAgent configured from the AI fields. Player characters
		/// keep AIAgent null.
		/// </summary>
		void LoadAI ()
		{
			if (AIEnabled)
			{
				FirstPersonCamera.gameObject.SetActive(false);

				if (GetComponent<NavMeshObstacle>())
				{
					GetComponent<NavMeshObstacle>().enabled = false;
				}

				AIAgent = gameObject.AddComponent<NavMeshAgent>();
				AIAgent.stoppingDistance = AIStoppingDistance;
				AIAgent.baseOffset = AIBaseOffset;
			}
		}

		/// <summary>
		/// Runs each frame for AI characters. It first finds the nearest live, active opponent in
		/// MainCharacterList: partners look for enemies, and enemies look for anyone who is not an
		/// enemy, the player included. It then steers the NavMeshAgent according to AIMode. The
		/// target is recomputed from scratch every frame.
		/// </summary>
		void UpdateAI()
		{
			if (AIEnabled)
			{
				// A dead character is forced quiet, but the rest of the method still runs while
				// the agent stays enabled. UpdateThirdPersonCamera disables the agent on death
				// only when a third-person model exists.
				if (GetDeadState())
				{
					AIMode = cAIMode.quiet;
				}

				if (AIAgent.isActiveAndEnabled)
				{
					actualAITarget = null;
					
					switch (this.AIType)
					{
					case cAIType.noAI:
						break;
						
						
					case cAIType.partner:
						// Start distance for the nearest search. Anything closer replaces it, so
						// the closest qualifying character wins. On a tie the earlier list entry
						// is kept.
						float minDist = 999999;
						
						for (int i = 0; i < MainCharacterList.Count; i++)
						{
							if (MainCharacterList[i].gameObject.activeSelf)
							{
								if (!MainCharacterList[i].GetDeadState())
								{
									if (MainCharacterList[i].AIType == cAIType.enemy)
									{
										float dist = Vector3.Distance(transform.position, MainCharacterList[i].transform.position);
										
										if (dist < minDist)
										{
											minDist = dist;
											actualAITarget = MainCharacterList[i].transform;
										}
									}
								}
							}
						}
						
						break;
						
					case cAIType.enemy:
						// Enemies start their search from 9999, so candidates farther away than
						// that are never chosen.
						float min = 9999;

						for (int i=0; i<MainCharacterList.Count; i++)
						{
							if (MainCharacterList[i].gameObject.activeSelf)
							{
								if (!MainCharacterList[i].GetDeadState())
								{
									if (MainCharacterList[i].AIType != cAIType.enemy)
									{
										float dist = Vector3.Distance(transform.position, MainCharacterList[i].transform.position);
										
										if (dist  < min)
										{
											min = dist;
											actualAITarget = MainCharacterList[i].transform;
										}
									}
								}
							}
						}
						
						break;
					}
					if (actualAITarget)
					{
						Vector3 targetPos = actualAITarget.position;
						// The target is flattened to this character's height, so distances and the
						// look rotation ignore any height difference.
						targetPos.y = transform.position.y;
						
						float dist = Vector3.Distance(targetPos, transform.position);
						
						// Example with the defaults: a target 12 units away switches the mode to
						// attacking. Moving back beyond 13 does not return the AI to quiet; only
						// losing the target does.
						if (dist < AIDistanceToDetectUs)
						{
							AIMode = cAIMode.attacking;
						}
						
						
						if (life <= AILifeToBecomeScared)
						{
							AIMode = cAIMode.scared;
						}
						
						switch (AIMode)
						{
						case cAIMode.quiet:
							
							break;
							
						case cAIMode.scared:
							
							// Flees by heading at running speed for a point 100 units past the
							// target, on the far side of this character from it.
							Vector3 dir = (transform.position - targetPos).normalized;
							
							{
								AIAgent.speed = AIRunningSpeed;
								AIAgent.SetDestination(targetPos + 100.0f * dir);
								
								AIAgent.updateRotation = true;
								
								AIAgent.Resume();
							}
							
							break;
							
						case cAIMode.attacking:
							
							// Shooting needs the target within 6 units and inside the angle
							// window. The request goes through forceShootThisFrame, and
							// UpdateExtended calls UpdateWeaponStates later in the same frame.
							if (dist < AIDistanceToShootUs)
							{
								float angle = Vector3.Angle(transform.forward, (transform.position - targetPos));
								
								if ((angle > targetAngles.x) && (angle < targetAngles.y))
								{
									{
										forceShootThisFrame = true;
									}
								}
							}
							
							// Speed tiers with the defaults: 9 or more units means running at 4,
							// at least 5.5 units (distance - 0.5 >= 5) means walking at 2, and
							// anything closer stops the agent. For example, 7 units gives walking
							// and 5.2 gives a stop.
							if (dist >= AIDistanceToRun)
							{
								AIAgent.speed = AIRunningSpeed;
							}
							else
							if (dist - 0.5f >= AIStoppingDistance)
							{
								AIAgent.speed = AIWalkingSpeed;
							}
							else
							{
								AIAgent.speed = 0.0f;
								AIAgent.velocity = Vector3.zero;
								AIAgent.ResetPath();
							}
							
							{
								// The destination is set again even after a stop. updateRotation
								// is off because facing is handled by the Slerp below, which turns
								// a fraction AIRotationSpeed * deltaTime of the remaining angle
								// each frame.
								AIAgent.SetDestination(targetPos);

								AIAgent.updateRotation = false;
								
								AIAgent.Resume();
								
								Quaternion targetRot = Quaternion.LookRotation(targetPos - transform.position);
								transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, AIRotationSpeed * Time.deltaTime);
							}
							
							break;
						}
					}
					else
					{
						// The agent is halted only on the change into quiet, not on every frame
						// without a target.
						if (AIMode != cAIMode.quiet)
						{
							AIMode = cAIMode.quiet;
							
							AIAgent.speed = 0;
							AIAgent.velocity = Vector3.zero;
							AIAgent.ResetPath();
						}
					}
				}
			}
		}

		#endregion
		

		void OnCollisionEnter (Collision col)
		{
		
		}

		public override bool GetHaveRecenltyShooteed()
		{
			return lastTimeShootCounter > 0;
		}

		bool GetMeshAnimationPlaying ()
		{
			if (meshAnimation)
			{
				return meshAnimation.isPlaying;
			}
			else
			{
				return false;
			}
		}

		bool GetMeshAnimationPlaying (string animationName)
		{
			if (meshAnimation)
			{
				return meshAnimation.IsPlaying(animationName);
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Calls GetComponent on every read, and needs CharacterRigidBody to have been found by
		/// Load.
		/// </summary>
		public Collider CharacterRigidBodyCollider {get {return CharacterRigidBody.GetComponent<Collider>();}}

		void HandleCursor()
		{
			if (cursorEnabledInEditorMode)
			{
				if (!Cursor.visible)
				{
					Cursor.visible = true;
				}
				
				Cursor.lockState = CursorLockMode.None;
			}
			else
			{
				if (Cursor.visible)
				{
					Cursor.visible = false;
				}
				
				Cursor.lockState = CursorLockMode.Locked;
			}
		}
		
		public void RepositionatePlayerDisabledThisFrame ()
		{
			// Repositioning is ignored while this counter is still positive. UpdateTimers lowers
			// it by deltaTime each frame, so calls made within about one second are skipped.
			repositionatePlayerDisabledThisFrameCounter = 1;
		}

		void OnEnable ()
		{
			justEnabled = true;
		}

		/// <summary>
		/// zone is used only in the log line. The move is refused while the disable counter is zero
		/// or above.
		/// </summary>
		public void ReposionatePlayerToBase (string zone)
		{
			Debug.Log("ReposionatePlayerToBase in "+zone);

			if (repositionatePlayerDisabledThisFrameCounter >= 0)
			{
				return;
			}

			transform.position = basePosition;
			transform.rotation = baseRotation;

			BasicFunctions.ShowBasicMessage("REPOSIONATED!", 2);
		}

		void CreateContainers ()
		{
			misilsContainer = new GameObject ("_MISILS");
		}

		/// <summary>
		/// Called once per frame near the end of UpdateExtended. The hit timer is clamped to 0
		/// before the decrement, so it rests just below zero and never drifts far. The other two
		/// counters keep falling without a bound.
		/// </summary>
		public void UpdateTimers ()
		{
			if (timerBetweenReceivedAttacks <= 0)
			{
				timerBetweenReceivedAttacks = 0;
			}
			timerBetweenReceivedAttacks -= Time.deltaTime;

			repositionatePlayerDisabledThisFrameCounter -= Time.deltaTime;

			lastTimeShootCounter -= Time.deltaTime;
		}

		public GameObject GetCharacterRigidBodyObject ()
		{
			return CharacterRigidBody;
		}

		/// <summary>
		/// These type checks, like every weapon getter below, read weaponList[selectedWeapon] and
		/// so need Load to have filled the list.
		/// </summary>
		bool GetBasicGunSelected ()
		{
			return weaponList [selectedWeapon].weaponType == GenericWeapon.WeaponType.basicGun;
		}

		bool GetShotGunSelected ()
		{
			return weaponList [selectedWeapon].weaponType == GenericWeapon.WeaponType.shotgun;
		}

		bool GetGrenadeLauncherSelected ()
		{
			return weaponList[selectedWeapon].weaponType == GenericWeapon.WeaponType.grenadeLauncher;
		}

		bool GetNoWeaponSelected ()
		{
			return weaponList[selectedWeapon].weaponType == GenericWeapon.WeaponType.noWeapon;
		}
		
		bool GetBazookaSelected ()
		{
			return weaponList[selectedWeapon].weaponType == GenericWeapon.WeaponType.bazooka;
		}
		
		bool GetRifleSelected ()
		{
			return weaponList[selectedWeapon].weaponType == GenericWeapon.WeaponType.rifle;
		}
		
		bool GetMachineGunSelected ()
		{
			return weaponList[selectedWeapon].weaponType == GenericWeapon.WeaponType.machinegun;
		}

		/// <summary>
		/// In third person, visibility follows the selected weapon type directly. In first person
		/// it follows actualAnimationName, so during a change the old base stays visible until the
		/// name is updated. Example: with the name "Rifle" and a basic gun selected, only
		/// WeaponBase_BasicGun is shown and the rifle bullet object is hidden.
		/// </summary>
		void EnableOrDisableRenderers ()
		{
			MainMesh.gameObject.SetActive(!GetDeadState() && !ThirdPersonCharacter && GetActualWeaponIsAWeapon());
			
			if (ThirdPersonCharacter)
			{
			WeaponBase_Rifle.gameObject.SetActive((GetRifleSelected() || GetGrenadeLauncherSelected()));
			WeaponBase_MachineGun.gameObject.SetActive(GetMachineGunSelected());
			WeaponBase_Bazooka.gameObject.SetActive(GetBazookaSelected());
			WeaponBase_BasicGun.gameObject.SetActive(GetBasicGunSelected());
			WeaponBase_ShotGun.gameObject.SetActive(GetShotGunSelected());
			}
			else
			{
				WeaponBase_Rifle.gameObject.SetActive((actualAnimationName == RIFLE_NAME && !GetBasicGunSelected() && !GetShotGunSelected ()));
				WeaponBase_MachineGun.gameObject.SetActive(actualAnimationName == MACHINEGUN_NAME);
				WeaponBase_Bazooka.gameObject.SetActive(actualAnimationName == BAZOOKA_NAME);
				WeaponBase_BasicGun.gameObject.SetActive((actualAnimationName == RIFLE_NAME && GetBasicGunSelected ()));
				WeaponBase_ShotGun.gameObject.SetActive((actualAnimationName == RIFLE_NAME && GetShotGunSelected ()));
			}

			for (int i=0; i<weaponList.Count; i++)
			{
				// Only the selected weapon instance stays active. All other instances are
				// deactivated.
				weaponList[i].gameObject.SetActive(selectedWeapon == i);
			}

			Bullet.gameObject.SetActive((actualAnimationName == RIFLE_NAME && !GetBasicGunSelected() && !GetShotGunSelected ()) && !ThirdPersonCharacter);
			FlashOne.gameObject.SetActive((!GetBasicGunSelected() && !GetShotGunSelected()));

			if (!GetBasicGunSelected())
			{
				// The hands mesh takes secondaryTexture only while a basic gun is selected, and it
				// is hidden whenever the machine gun base is showing.
				MeshToTexturize.GetComponent<Renderer>().material.mainTexture = mainTexture;
			}
			else
			{
				MeshToTexturize.GetComponent<Renderer>().material.mainTexture = secondaryTexture;

			}

			MeshToTexturize.GetComponent<Renderer>().enabled = !WeaponBase_MachineGun.gameObject.activeSelf;
		}
		
		/// <summary>
		/// Adds the recoil spline's current offset to the animated weapon height each frame. It is
		/// skipped in third person, where the first-person mesh is not used.
		/// </summary>
		void UpdateMainMeshLocalPosition ()
		{
			if (!ThirdPersonCameraEnabled)
			{
				MainMesh.transform.localPosition = WeaponPosition+splineForRecoilPosition.GetActualPoint();
			}
		}

		/// <summary>
		/// Recursively turns off shadow casting on src and all of its descendants. The whole pass
		/// is skipped when a third-person model exists, which Load has already looked up because
		/// LoadThirdPersonCamera runs before this.
		/// </summary>
		void DisableAllShadows(Transform src)
		{
			if (ThirdPersonCharacter)
			{
				return;
			}

			if (src.GetComponent<Renderer>())
			{
				src.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			}

			foreach(Transform childs  in src)
			{
				if (src.Find(childs.name))
				{
					DisableAllShadows(childs);
				}
			}
		}

		public float GetLife ()
		{
			return life;
		}
		
		/// <summary>
		/// Stores the value as given, with no clamping and no death check.
		/// </summary>
		public void SetLife (float l)
		{
			life = l; 
		}

		/// <summary>
		/// Caps life at 100; for example 80 plus 50 gives 100. The message is shown even when
		/// nothing is added.
		/// </summary>
		public void AddLife (float l)
		{
			BasicFunctions.ShowBasicMessage("LIFE RESTORED!", 2);

			life += l;

			if (life >= 100.0f)
			{
				life = 100.0f;
			}
		}

		/// <summary>
		/// The tremor spline dips to (0,-1,-1), swings to (0,-0.5,1) and returns to zero. The
		/// recoil position spline kicks back 0.16 along z and returns. ForceEnd leaves each spline
		/// finished, so nothing plays until Restart. The rotation spline holds only zero points, so
		/// it adds no rotation but still paces shots through EndState.
		/// </summary>
		void CreateCameraAndOthersSpline ()
		{
			cameraTremorSpline = new GenericSplineFunction ();
			cameraTremorSpline.AddPoint(new Vector3(0, 0, 0), false);
			cameraTremorSpline.AddPoint(new Vector3(0, -1, -1), false);
			cameraTremorSpline.AddPoint(new Vector3(0, -0.5f, 1), false);
			cameraTremorSpline.AddPoint(new Vector3(0, 0, 0), true);
			cameraTremorSpline.ForceEnd();


			splineForRecoilPosition = new GenericSplineFunction ();
			splineForRecoilPosition.AddPoint(new Vector3(0, 0, 0), false);
			splineForRecoilPosition.AddPoint(new Vector3(0, 0, -0.16f), false);
			splineForRecoilPosition.AddPoint(new Vector3(0, 0, 0), true);
			splineForRecoilPosition.ForceEnd();

			splineForRecoilRotation = new GenericSplineFunction ();
			splineForRecoilRotation.AddPoint(new Vector3(0, 0, 0), false);
			splineForRecoilRotation.AddPoint(new Vector3(0, 0, 0), false);
			splineForRecoilRotation.AddPoint(new Vector3(0, 0, 0), true);
			splineForRecoilRotation.ForceEnd();
		}

		void GenerateNewTremor ()
		{
			cameraTremorSpline.Restart();
		}

		/// <summary>
		/// A hit is dropped when the character is dead or was hit within the last 0.5 seconds. The
		/// sound list needs at least one clip, because a random index in 0 to Count - 1 is read.
		/// Example: life 30 and damage 40 give -10, which is clamped to 0 and causes death.
		/// </summary>
		public void ReceiveAttack (float damage, string zone)
		{
			if (!GetDeadState())
			{
				if (timerBetweenReceivedAttacks <= 0)
				{
					int index = UnityEngine.Random.Range(0, HitReceivedSoundList.Count);
					RALNEVAN.Basics.BasicFunctions.PlaySound(FirstPersonCamera.GetComponent<AudioSource>(), HitReceivedSoundList[index], 1);
					
					// Only the player gets the camera tremor and the HUD strike. AI characters
					// just lose life and flag receivingShoot for the hit animation.
					if (!AIEnabled)
					{
						GenerateNewTremor();
					}
					
					receivingShoot = true;
					
					if (!AIEnabled)
					{
						if (MainHUD.Singleton)
						{
							MainHUD.Singleton.NewStrike();
						}
					}
					
					timerBetweenReceivedAttacks = 0.5f;
					
					life -= damage;
					
					if (life <= 0)
					{
						life = 0;
						GoToDeadState("ReceiveAttack in "+zone);
					}
				}
			}
		}

		/// <summary>
		/// Restores full life and re-enables the agent. AIMode, the weapon state and the ragdoll
		/// are left as they are.
		/// </summary>
		public void Resurrect (string zone)
		{
			if (deadState)
			{
				Debug.Log("Resurrect in "+zone);
				
				life = 100;
				
				deadState = false;
				
				if (AIAgent)
				{
					AIAgent.enabled = true;
				}
			}
		}

		/// <summary>
		/// Runs its effects once per death, because a second call finds deadState already set.
		/// Random.Range(0, 100) with ints returns 0 to 99, so values below 50 give an even chance
		/// of tilting each way. Setting leaveWeapon lowers the weapon.
		/// </summary>
		public void GoToDeadState (string zone)
		{
			if (deadState == false)
			{
				switch (this.AIType)
				{
				case cAIType.noAI:
					Debug.Log("WeAreDead in "+zone+" in position "+transform.position);
					break;


				case cAIType.partner:
					Debug.Log("Partner died "+zone+" in position "+transform.position);
					break;


				case cAIType.enemy:
					Debug.Log("Enemy died "+zone+" in position "+transform.position);
					break;
				}
				
				RALNEVAN.Basics.BasicFunctions.PlaySound(FirstPersonCamera.GetComponent<AudioSource>(), sound_weDead, 0.4f);

				cameraRotationSign = 1;
				int i = UnityEngine.Random.Range(0, 100);
				if (i < 50)
				{
					cameraRotationSign = -1;
				}

				deadState = true;

				weaponState = WeaponState.leaveWeapon;
			}
		}

		public bool GetDeadState ()
		{
			return deadState;
		}
		
		/// <summary>
		/// Always true in third person, so every check that waits for the camera to settle passes
		/// at once there.
		/// </summary>
		bool GetCameraInZeroPosition ()
		{
			if (ThirdPersonCameraEnabled)
			{
				return true;
			}
			else
			{
				return ((cameraYOffset == 0) && (cameraRotation == 0));
			}
		}

		/// <summary>
		/// While dead it also requests a full-screen ad from a scene object found by name, unless a
		/// saved PlayerPrefs flag is nonzero. The camera drops at 4 units per second to -1.61
		/// (about 0.4 seconds) and rolls at 160 degrees per second to 80 (0.5 seconds). After
		/// resurrection both return to 0 at the same rates.
		/// </summary>
		void UpdateDead ()
		{
			if (deadState)
			{
				print("Die");
				if(GameObject.Find("RevMob") != null && PlayerPrefs.GetInt("RemoveAds Spider Hero Real Gangsters Crime 3D") == 0 )
				GameObject.Find("RevMob").GetComponent<RevMobAds>().AdmobFullScreen();

				cameraYOffset -= (4*Time.deltaTime);
				if (cameraYOffset <= -1.61f)
				{
					cameraYOffset = -1.61f;
				}

				cameraRotation += (160*Time.deltaTime);
				if (cameraRotation >= 80)
				{
					cameraRotation = 80;
				}
			}
			else
			{
				cameraYOffset += (4*Time.deltaTime);
				if (cameraYOffset >= 0)
				{
					cameraYOffset = 0;
				}
				
				cameraRotation -= (160*Time.deltaTime);
				if (cameraRotation <= 0)
				{
					cameraRotation = 0;
				}
			}
		}

		/// <summary>
		/// Advances the tremor spline by 10000 * deltaTime per frame and offsets PlayerContainer by
		/// it in first person. The death pose is written to the camera only while dead. The
		/// controllers and the rigidbody object are switched by deadState every frame. Recoil
		/// advances at the weapon's RecoilSpeed * 4000 * deltaTime.
		/// </summary>
		void UpdateCameraAndOthers ()
		{
			cameraTremorSpline.UpdateUntilEnd(10000 * Time.deltaTime);

			if (!ThirdPersonCameraEnabled)
			{
				PlayerContainer.transform.localPosition = PlayerContainerBasePosition + tremorMultiplier * cameraTremorSpline.GetActualPoint();
			}

			if (GetDeadState())
			{
				FirstPersonCamera.transform.localPosition = cameraBasePosition + new Vector3(0, cameraYOffset, 0);
				FirstPersonCamera.transform.localRotation = Quaternion.identity;
				FirstPersonCamera.transform.Rotate(new Vector3(0,0,cameraRotationSign * cameraRotation), Space.Self);
			}

			if (actualRALNEVANFirstPersonController)
			{
				actualRALNEVANFirstPersonController.enabled = !deadState;
			}

			if (actualCharacterController)
			{
				actualCharacterController.enabled = !deadState;
			}

			if (CharacterRigidBody)
			{
				CharacterRigidBody.gameObject.SetActive(!deadState);
			}

			splineForRecoilPosition.UpdateUntilEnd(GetActualWeaponRecoilSpeed()*4000*Time.deltaTime);
			splineForRecoilRotation.UpdateUntilEnd(GetActualWeaponRecoilSpeed()*4000*Time.deltaTime);
		}
		
		void UpdateDebug ()
		{

		}
		
		/// <summary>
		/// Every named child must exist under this object, because each lookup result is
		/// dereferenced at once. The base positions captured here are what the later tremor, aim
		/// and weapon-height offsets are added to. If MainMesh has no Animation component, the one
		/// on this object is used.
		/// </summary>
		void FindSomeImportantObjects ()
		{
			actualRALNEVANFirstPersonController = GetComponent<RALNEVANFirstPersonController>();
			actualCharacterController = GetComponent<CharacterController>();

			FirstPersonCamera 	= RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "FirstPersonCamera").gameObject;
			PlayerContainer 	= RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "PlayerContainer");
			PlayerAim 			= RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "PlayerAim");

			MainMesh 			= RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "MainMesh").gameObject;

			PlayerContainerBasePosition 		= PlayerContainer.transform.localPosition;
			cameraBasePosition 					= FirstPersonCamera.transform.localPosition;
			PlayerAimOriginalLocalPosition 		= PlayerAim.localPosition;

			weaponBasePositionY 				= MainMesh.transform.localPosition.y;
			WeaponPosition 						= new Vector3(0, weaponBasePositionY, 0);

			CharacterRigidBody 	 		= RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "CharacterRigidBody").gameObject;

			WeaponBase_Bazooka 		= RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "WeaponBase_Bazooka").gameObject;
			WeaponBase_MachineGun 	= RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "WeaponBase_MachineGun").gameObject;
			WeaponBase_Rifle 		= RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "WeaponBase_Rifle").gameObject;
			WeaponBase_BasicGun 	= RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "WeaponBase_BasicGun").gameObject;
			WeaponBase_ShotGun 		= RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "WeaponBase_ShotGun").gameObject;

			Bullet 		= RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "Bullet").gameObject;
			FlashOne 	= RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "Box001").gameObject;

			MeshToTexturize = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "HandsOK").gameObject;

			WeapongLight 					= RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "WeapongLight").GetComponent<Light>();
			baseWeapongLightIntensity 		= WeapongLight.intensity;

			spotlight = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "Spotlight").GetComponent<Light>();

			TestIfPostProcessAreAsignedToCamera();

			meshAnimation 	= MainMesh.GetComponent<Animation>();
			if (meshAnimation == null)
			{
				meshAnimation = GetComponent<Animation>();
			}
		}

		/// <summary>
		/// Both sway vectors are zero at load, so this records the authored mesh rotation and
		/// starts the sway from rest.
		/// </summary>
		void LoadMainMeshMovementHandle()
		{
			mainMeshBaseRotation = MainMesh.transform.localRotation;
			mainMeshActualRotation = mainMeshTargetRotation;
		}

		/// <summary>
		/// Also switches the gyroscope on every frame, whatever enableGyroscopeToMoveCamera says.
		/// </summary>
		void UpdateInputVariables ()
		{
			Input.gyro.enabled = true;

			actualRALNEVANFirstPersonController.enableManualJoystickToMoveCamera = this.enableManualJoystickToMoveCamera;
			actualRALNEVANFirstPersonController.enableGyroscopeToMoveCamera 		= this.enableGyroscopeToMoveCamera;
			actualRALNEVANFirstPersonController.enableManualJoystickToMoveCharacter = this.enableManualJoystickToMoveCharacter;
			actualRALNEVANFirstPersonController.AIEnabled = AIEnabled;
			actualRALNEVANFirstPersonController.automaticForwardMovement	= automaticForwardMovement;
			actualRALNEVANFirstPersonController.automaticShootOnEnemies = automaticShootOnEnemies;
		}

		void CatchNewJoystickActions()
		{
			if(RALNEVANNewJoystick.Singleton)
			{
				var joystickDir = RALNEVANNewJoystick.Singleton.JoystickInput;
				if(joystickDir.x <0)
					mainMeshTargetRotation.y = -5;
				if(joystickDir.x>0)
					mainMeshTargetRotation.y =5;
				if(joystickDir.y >0)
					mainMeshTargetRotation.x=1;
				if(joystickDir.y<0)
					mainMeshTargetRotation.x=-1;
			}
		}

		/// <summary>
		/// Player input sets the sway target to ±5 degrees of yaw or ±1 of pitch. Each frame the
		/// target decays toward zero and the actual value follows it, both with factor 9 *
		/// deltaTime (about 0.15 at 60 fps), which gives a lagged sway. The rotation is reset to
		/// base each frame and only reapplied once the weapon-change delay has passed and the
		/// camera is at rest.
		/// </summary>
		void HandleMainMeshMovement ()
		{
			if (!AIEnabled && enableManualJoystickToMoveCharacter)
			{
				CatchNewJoystickActions ();
				if (RALNEVANCrossPlatformInputManager.GetAxis("Horizontal") < 0)
				{
					mainMeshTargetRotation.y = -5;
				}
				
				if (RALNEVANCrossPlatformInputManager.GetAxis("Horizontal") > 0)
				{
					mainMeshTargetRotation.y = 5;
				}
				
				if (RALNEVANCrossPlatformInputManager.GetAxis("Vertical") < 0)
				{
					mainMeshTargetRotation.x = 1;
				}
				
				if (RALNEVANCrossPlatformInputManager.GetAxis("Vertical") > 0)
				{
					mainMeshTargetRotation.x = -1;
				}
			}

			mainMeshTargetRotation 		= Vector3.Lerp(mainMeshTargetRotation, Vector3.zero, 9*Time.deltaTime);
			mainMeshActualRotation 		= Vector3.Lerp(mainMeshActualRotation, mainMeshTargetRotation, 9*Time.deltaTime);

			MainMesh.transform.localRotation = mainMeshBaseRotation;

			if ((timeBeforeChangeAim <= 0) && (GetCameraInZeroPosition()))
			{
				// While aiming, the weapon's aimRotation replaces the local rotation outright,
				// with no sway and no recoil rotation.
				if (AimEnabled)
				{
					MainMesh.transform.localRotation = Quaternion.Euler(GetActualWeaponAimRotation());
				}
				else
				{
					MainMesh.transform.Rotate(mainMeshActualRotation + splineForRecoilRotation.GetActualPoint());
				}

				actualRALNEVANFirstPersonController.m_UseFovKick = false;
			}

			timeBeforeChangeAim -= Time.deltaTime;
		}

		/// <summary>
		/// The ChangeWeapon button steps to the next weapon and wraps; with three weapons, index 2
		/// goes to 0. Setting haveToGoToGuardState makes the current guard state lower the weapon
		/// and raise the new one.
		/// </summary>
		void HandleWeaponSelection ()
		{
			if (!AIEnabled)
			{
				if (RALNEVANCrossPlatformInputManager.GetButtonUp("ChangeWeapon"))
				{
					if (timerBetweenWeaponChange <= 0)
					{
						timeBeforeChangeAim = 0.5f;

						selectedWeapon ++;
						if (selectedWeapon > weaponList.Count-1)
						{
							selectedWeapon = 0;
						}
						
						haveToGoToGuardState = true;
						
						BasicFunctions.ShowBasicMessage(GetSelectedWeaponName()+" SELECTED!", 2);
					}
				}
			}
			
			timerBetweenWeaponChange -= Time.deltaTime;
			if (timerBetweenWeaponChange <= 0)
			{
				timerBetweenWeaponChange = 0;
			}
		}

		public bool AimEnabled {get {return aimEnabled;}}

		/// <summary>
		/// True when Load found a child named "ThirdPersonCharacter", through Unity's implicit bool
		/// conversion of the Transform.
		/// </summary>
		public bool ThirdPersonCameraEnabled
		{
			get
			{
				return (ThirdPersonCharacter);
			}
		}
		
		Vector3 GetActualWeaponAimOffset ()
		{
			return weaponList[selectedWeapon].aimOffset;
		}
		
		Vector3 GetActualWeaponAimRotation ()
		{
			return weaponList[selectedWeapon].aimRotation;
		}

		/// <summary>
		/// The Aim button toggles aiming at most once per 0.5 seconds and never turns it on when
		/// AIM_ALLOWED is false. While aiming and alive, PlayerAim is moved by the weapon's
		/// aimOffset and the FOV narrows toward the weapon's aimFOV. Otherwise it widens back to
		/// defaultFov. Death therefore drops the zoom even when aimEnabled stays true.
		/// </summary>
		void HandleWeaponAim ()
		{
			if (RALNEVANCrossPlatformInputManager.GetButtonUp("Aim"))
			{
				if (timeBetweenAims <= 0)
				{
					aimEnabled = !aimEnabled && AIM_ALLOWED;
					timeBetweenAims = 0.5f;
					
				}
			}
			
			timeBetweenAims -= Time.deltaTime;

			if (AIM_ALLOWED)
			{
				Camera c = FirstPersonCamera.GetComponent<Camera>();

				if (aimEnabled && !GetDeadState())
				{
					Vector3 finalOffset = GetActualWeaponAimOffset();
					
					PlayerAim.localPosition = PlayerAimOriginalLocalPosition + finalOffset;
					
					c.fieldOfView -= aimSpeed * Time.deltaTime;
					if (c.fieldOfView <= GetSelectedWeaponFov())
					{
						c.fieldOfView = GetSelectedWeaponFov();
						
					}
					
					EnableDepthOfFieldScatterIfItsPossible(true);
				}
				else
				{
					PlayerAim.localPosition = PlayerAimOriginalLocalPosition;
					
					c.fieldOfView += aimSpeed * Time.deltaTime;
					if (c.fieldOfView >= defaultFov)
					{
						c.fieldOfView = defaultFov;
						
					}
					
					EnableDepthOfFieldScatterIfItsPossible(false);
				}
			}
		}
		
		/// <summary>
		/// Tries again every frame from UpdateExtended until the component is found.
		/// </summary>
		void TestIfPostProcessAreAsignedToCamera ()
		{
			if (!depthOfFieldScatter)
			{
				depthOfFieldScatter = FirstPersonCamera.GetComponent("DepthOfField") as MonoBehaviour;
				
			}
		}
		
		void EnableDepthOfFieldScatterIfItsPossible (bool e)
		{
			if (depthOfFieldScatter != null)
				depthOfFieldScatter.enabled = e;
		}


		void ShowLight (float time)
		{
			lightShowingCounter = time;
		}

		/// <summary>
		/// Re-parents the light to the current weapon's launch zone every frame, so the flash
		/// follows weapon changes. It is lit only while the ShowLight countdown is positive.
		/// </summary>
		void UpdateLights ()
		{
			WeapongLight.transform.parent 			= GetActualWeaponLaunchZone();
			WeapongLight.transform.localPosition 	= Vector3.zero;

			if (weapongLightShadowsEnabled)
			{
				WeapongLight.shadows = LightShadows.Hard;
			}
			else
			{
				WeapongLight.shadows = LightShadows.None;
			}

			WeapongLight.intensity = weaponLightIntensityMultiplier * baseWeapongLightIntensity;

			WeapongLight.enabled = (lightShowingCounter > 0);
			lightShowingCounter -= Time.deltaTime;
			if (lightShowingCounter <= 0)
			{
				lightShowingCounter = 0;
			}
		}

		/// <summary>
		/// In a scene configured as night, the character starts with its spotlight on.
		/// </summary>
		void LoadProtections ()
		{
			if (GenericSceneConfiguration.Singleton)
			{
				SetSpotLightState(GenericSceneConfiguration.Singleton.NightScene);
			}
		}

		public void ChangeCharacter ()
		{
			if (!AIEnabled)
			{
				Singleton = this;
			}

			actualRALNEVANFirstPersonController.RestartRotations ();
		}

		/// <summary>
		/// True once airtime exceeds 2 seconds. HandleAnimations also uses it to switch both layers
		/// to the falling state.
		/// </summary>
		bool GetFalling ()
		{
			return (notGroundedCounter > timeNotGroundedBeforeDie);
		}

		/// <summary>
		/// Keeps Singleton pointed at the player. Landing after more than 2 seconds airborne deals
		/// 100000 damage through ReceiveAttack; for example 2.3 seconds in the air and then
		/// touching ground kills the character. Airtime does not build up while dead.
		/// </summary>
		void UpdateProtections ()
		{
			if (!AIEnabled)
			{
				Singleton = this;
			}

			if (!GetDeadState())
			{
				if (actualRALNEVANFirstPersonController.IsGrounded)
				{
					if (GetFalling())
					{
						ReceiveAttack (100000, "UpdateProtections");
					}
					notGroundedCounter = 0;
				}
				else
				{
					notGroundedCounter += Time.deltaTime;
				}
			}
		}

		void PlayWeaponShootSound()
		{
			weaponList[selectedWeapon].NewShoot(this);
		}

		/// <summary>
		/// Maps the selected weapon type to its guard state. The no-weapon type maps to
		/// leaveWeapon, which keeps the weapon lowered.
		/// </summary>
		void GoToActualGuardState ()
		{
			switch (weaponList [selectedWeapon].weaponType)
			{
			case GenericWeapon.WeaponType.basicGun:
				weaponState = WeaponState.rifle_guard;
				break;
			case GenericWeapon.WeaponType.shotgun:
				weaponState = WeaponState.rifle_guard;
				break;
			case GenericWeapon.WeaponType.rifle:
				weaponState = WeaponState.rifle_guard;
				break;
			case GenericWeapon.WeaponType.grenadeLauncher:
				weaponState = WeaponState.rifle_guard;
				break;
			case GenericWeapon.WeaponType.noWeapon:
				weaponState = WeaponState.leaveWeapon;
				break;
			case GenericWeapon.WeaponType.machinegun:
				weaponState = WeaponState.machinegun_guard;
				break;
			case GenericWeapon.WeaponType.bazooka:
				weaponState = WeaponState.bazooka_guard;
				break;
			}
		}

		/// <summary>
		/// Picks the clip family for the selected type. Everything except machine gun and bazooka
		/// uses the rifle clips. The suffix always resets to guard.
		/// </summary>
		void GoToActualGuardAnimation ()
		{
			switch (weaponList [selectedWeapon].weaponType)
			{
			case GenericWeapon.WeaponType.basicGun:
				actualAnimationName = RIFLE_NAME;
				break;
			case GenericWeapon.WeaponType.shotgun:
				actualAnimationName = RIFLE_NAME;
				break;
			case GenericWeapon.WeaponType.rifle:
				actualAnimationName = RIFLE_NAME;
				break;
			case GenericWeapon.WeaponType.grenadeLauncher:
				actualAnimationName = RIFLE_NAME;
				break;
			case GenericWeapon.WeaponType.noWeapon:
				actualAnimationName = RIFLE_NAME;
				break;
			case GenericWeapon.WeaponType.machinegun:
				actualAnimationName = MACHINEGUN_NAME;
				break;
			case GenericWeapon.WeaponType.bazooka:
				actualAnimationName = BAZOOKA_NAME;
				break;
			}
			actionSufix = GUARD_ANIMATION_SUFIX;
		}

		/// <summary>
		/// Raises the weapon at 9 units per second until it reaches the base height, about 0.44
		/// seconds from the lowered -4, and then enters the guard state. Without ammo it enters the
		/// guard state at once, and that state then sends it back to leaveWeapon.
		/// </summary>
		void TakeWeapon ()
		{
			EnableOrDisableRenderers();
			GoToActualGuardAnimation();

			if (GetWeNeedAmmo())
			{
				GoToActualGuardState();
			}
			else
			{
				WeaponPosition.y += 9 * Time.deltaTime;
				if (WeaponPosition.y >= weaponBasePositionY)
				{
					WeaponPosition.y = weaponBasePositionY;
					GoToActualGuardState();
				}
			}
		}
		
		/// <summary>
		/// In third person, 9999 units per second lowers the weapon fully within a single frame.
		/// </summary>
		float GetHideLeaveWeaponSpeed ()
		{
			if (ThirdPersonCameraEnabled)
			{
				return 9999;
			}
			else
			{
				return 9;
			}
		}
		
		/// <summary>
		/// Once the weapon is fully down, it waits there until the camera is at rest, so it stays
		/// down throughout death. It then clears the change request, picks the new weapon's clip
		/// family and starts raising it.
		/// </summary>
		void LeaveWeapon ()
		{
			WeaponPosition.y -= GetHideLeaveWeaponSpeed() * Time.deltaTime;
			if (WeaponPosition.y <= weaponBasePositionY + weaponOffsetPositionY)
			{
				WeaponPosition.y = weaponBasePositionY +weaponOffsetPositionY;
				
				if (GetCameraInZeroPosition())
				{
					haveToGoToGuardState = false;

					GoToActualGuardAnimation();

					weaponState = WeaponState.takeWeapon;
				}
			}
		}

		void HideWeapon ()
		{
			WeaponPosition.y -= GetHideLeaveWeaponSpeed() * Time.deltaTime;
			if (WeaponPosition.y <= weaponBasePositionY + weaponOffsetPositionY)
			{
				WeaponPosition.y = weaponBasePositionY + weaponOffsetPositionY;
			}
		}

		/// <summary>
		/// Returns true and lowers the weapon when the selected weapon needs ammo. The callers then
		/// switch to leaveWeapon.
		/// </summary>
		bool HideWeaponIfWeNeedAmmo ()
		{
			if (GetWeNeedAmmo())
			{
				HideWeapon();
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// AI characters never read the button. They shoot only through forceShootThisFrame.
		/// </summary>
		public bool GetWeWantAction ()
		{
			if (AIEnabled)
			{
				return false;
			}

			if (RALNEVANCrossPlatformInputManager.GetButton("Action"))
			{
				return true;
			}
			
			return false;
		}

		public void ForceShoot ()
		{
			forceShootThisFrame = true;
		}

		/// <summary>
		/// Runs the weapon state machine once per frame and then plays the chosen clip. The forced
		/// request is taken and cleared first. For the player, holding Action replaces it with
		/// whether the camera is at rest, so firing is ignored during the death tilt. The ammo
		/// check here may switch weapons. force is passed by SetSelectedWeapon to refresh the
		/// renderers at once, and it also skips the "Weapon_All" fallback.
		/// </summary>
		void UpdateWeaponStates (bool force)
		{
			float shootSpeed = 1;
			bool requestAction = forceShootThisFrame;
			forceShootThisFrame = false;

			if (GetWeWantAction())
			{
				if (!GetDeadState())
				{
					TestIfWeHaveAmmoToShowTheMessage();

					if (!AIEnabled)
					{
						requestAction = GetCameraInZeroPosition();
					}
				}
			}

			switch (weaponState)
			{
			case WeaponState.leaveWeapon:

				LeaveWeapon();
				break;

			case WeaponState.takeWeapon:

				TakeWeapon();
				break;

			case WeaponState.rifle_guard:

				actualAnimationName = RIFLE_NAME;
				actionSufix = GUARD_ANIMATION_SUFIX;

				if (HideWeaponIfWeNeedAmmo())
				{
					weaponState = WeaponState.leaveWeapon;
				}
				else
				if (haveToGoToGuardState)
				{
					weaponState = WeaponState.leaveWeapon;
				}
				else
				if (requestAction)
				{
					// The first shot from guard fires at once, with no fire-rate check, but only
					// once both recoil splines have ended. A grenade launcher fires nothing here
					// and shoots from RifleShoot on the next frame.
					if (!GetWeNeedAmmo() && splineForRecoilPosition.EndState && splineForRecoilRotation.EndState)
					{
						if (!GetGrenadeLauncherSelected())
						{
							ShootSimpleBullets("rifle_guard");
						}
						
						weaponState = WeaponState.RifleShoot;
					}
				}
				
				break;

			case WeaponState.RifleShoot:

				// The guard clip, left playing on guard, stops here so the shots below do not wait
				// for it.
				if (meshAnimation) meshAnimation.Stop("Weapon_RifleGuard");

				shootSpeed = GetShootSpeed();

				actualAnimationName = RIFLE_NAME;
				actionSufix = SHOOT_ANIMATION_SUFIX;

				if (HideWeaponIfWeNeedAmmo())
				{
					weaponState = WeaponState.leaveWeapon;
				}
				else
				if (requestAction && !GetWeNeedAmmo())
				{
					// On the recoil path, a shot needs both splines finished and the mesh
					// animation stopped (AI skips this check), plus the fire-rate wait. Grenade
					// launchers skip the fire-rate wait. The splines restart whenever the inner
					// checks pass.
					if (GetActualWeaponRecoilEnabled() || AIEnabled)
					{
						if (splineForRecoilPosition.EndState && splineForRecoilRotation.EndState)
						{
							if (!GetMeshAnimationPlaying() || AIEnabled)
							{
								if ((counterBetweenShoots >= GetMinTimeBetweenShoots()) || GetGrenadeLauncherSelected())
								{
									if (GetGrenadeLauncherSelected())
									{
										ShootGrenade("RifleShoot");
									}
									else
									{
										ShootSimpleBullets("RifleShoot");
									}
								}

								splineForRecoilPosition.Restart();
								splineForRecoilRotation.Restart();
							}
						}
					}
					else
					{
						if (!GetMeshAnimationPlaying())
						{
							if (counterBetweenShoots >= GetMinTimeBetweenShoots())
							{
								if (GetGrenadeLauncherSelected())
								{
									ShootGrenade("RifleShoot 2");
								}
								else
								{
								ShootSimpleBullets("RifleShoot 2");
								}
							}
						}
					}
					
					counterBetweenShoots += Time.deltaTime;
				}
				else
				{
					// Releasing fire or running out of ammo stops the clips and returns to guard.
					if (meshAnimation)
					{
						meshAnimation.Stop();
					}

					weaponState = WeaponState.rifle_guard;
				}
				
				break;

			case WeaponState.machinegun_guard:

				actualAnimationName = MACHINEGUN_NAME;
				actionSufix = GUARD_ANIMATION_SUFIX;

				if (HideWeaponIfWeNeedAmmo())
				{
					weaponState = WeaponState.leaveWeapon;
				}
				else
				if (haveToGoToGuardState)
				{
					weaponState = WeaponState.leaveWeapon;
				}
				else
				if (requestAction)
				{
					// The first machine gun round also fires immediately on entering the shoot
					// state.
					if (!GetWeNeedAmmo())
					{
						if (GetGrenadeLauncherSelected())
						{
							ShootGrenade("machinegun_guard");
						}
						else
						{
							ShootSimpleBullets("machinegun_guard");
						}

						weaponState = WeaponState.machinegun_shoot;
					}
				}
				
				break;

			case WeaponState.machinegun_shoot:

				shootSpeed = GetShootSpeed();

				actualAnimationName = MACHINEGUN_NAME;
				actionSufix = SHOOT_ANIMATION_SUFIX;

				if (HideWeaponIfWeNeedAmmo())
				{
					weaponState = WeaponState.leaveWeapon;
				}
				else
				if (requestAction && !GetWeNeedAmmo())
				{
					// Fires whenever the counter reaches ShootMinTime. With 0.1 that is about 10
					// shots per second, but never more than one per frame.
					if (counterBetweenShoots >= GetMinTimeBetweenShoots())
					{
						if (GetGrenadeLauncherSelected())
						{
							ShootGrenade("machinegun_shoot");
						}
						else
						{
							ShootSimpleBullets("machinegun_shoot");
						}
					}
					
					counterBetweenShoots += Time.deltaTime;
				}
				else
				{
					if (meshAnimation)
					{
						meshAnimation.Stop();
					}

					weaponState = WeaponState.machinegun_guard;
				}

				break;

			case WeaponState.bazooka_guard:

				actualAnimationName = BAZOOKA_NAME;
				actionSufix = GUARD_ANIMATION_SUFIX;
				
				if (HideWeaponIfWeNeedAmmo())
				{
					weaponState = WeaponState.leaveWeapon;
				}
				else
				if (haveToGoToGuardState)
				{
					weaponState = WeaponState.leaveWeapon;
				}
				else
				if (requestAction)
				{
					if (!GetWeNeedAmmo())
					{
						// Starting a bazooka shot resets both timers and arms the single missile.
						// The shoot clip name is set here, so the clip starts at the end of this
						// same call, and the IsPlaying test in bazooka_shoot passes from the next
						// frame on.
						counterBeforeShotingMisil = 0;
						
						misilHasToBeShooted = true;
						actualAnimationName = BAZOOKA_NAME;
						actionSufix = SHOOT_ANIMATION_SUFIX;
						
						counterShootingBazooka = 0;
						weaponState = WeaponState.bazooka_shoot;
					}
				}
				
				break;
				
			case WeaponState.bazooka_shoot:

				actualAnimationName = BAZOOKA_NAME;
				actionSufix = SHOOT_ANIMATION_SUFIX;

				if (GetWeNeedAmmo())
				{
					HideWeapon();
				}

				string shootAnimationName = MAIN_CHARACTER_WEAPONS_ANIMATION_PREFIX+actualAnimationName+actionSufix;

				// The shot lasts while the shoot clip plays and for at most 0.8 seconds. Once 0.35
				// seconds have passed, the missile fires a single time and the clip speed switches
				// to the weapon's ShootSpeed.
				if ((GetMeshAnimationPlaying(shootAnimationName)) && (counterShootingBazooka <= 0.8f))
				{
					if (counterBeforeShotingMisil > 0.35f)
					{
						if (misilHasToBeShooted == true)
						{
							misilHasToBeShooted = false;
							
							ShootPhyMisil();
						}

						shootSpeed = GetShootSpeed();
					}
					counterBeforeShotingMisil += Time.deltaTime;
				}
				else
				{
					if (meshAnimation)
					{
						meshAnimation.Stop();
					}

					weaponState = WeaponState.bazooka_guard;
				}
				
				counterShootingBazooka += Time.deltaTime;
				break;
			}

			string animationName = MAIN_CHARACTER_WEAPONS_ANIMATION_PREFIX+actualAnimationName+actionSufix;

			// Fallback checks: the weapon is more than 1 unit below its base height, the camera
			// has not settled, or the bazooka shoot clip is chosen while another weapon type is
			// selected.
			bool weaponLowered = WeaponPosition.y < weaponBasePositionY-1;
			bool cameraNotAtRest = !GetCameraInZeroPosition();
			bool bazookaClipWithoutBazooka = ((animationName == "Weapon_BazookaShoot") && (!(GetActualWeapon().weaponType == GenericWeapon.WeaponType.bazooka)));
			if (force)
			{
				EnableOrDisableRenderers ();
			}
			else
			if ((weaponLowered) || (cameraNotAtRest) || (bazookaClipWithoutBazooka) || (justEnabled))
			{
				justEnabled = false;
				animationName = MAIN_CHARACTER_WEAPONS_ANIMATION_ALL;
			}

			{
				if (meshAnimation)
				{
					// Guard states leave shootSpeed at 1. Shoot states use the weapon's ShootSpeed
					// as the clip playback rate.
					meshAnimation[animationName].speed = shootSpeed;
					// Plays the chosen clip, then stops the rifle guard clip unless it is the one
					// chosen, so it cannot keep blending in once another clip has been selected.
					meshAnimation.Play(animationName);
					if (animationName != "Weapon_RifleGuard") meshAnimation.Stop("Weapon_RifleGuard");
				}
			}
		}
		
		/// <summary>
		/// Prepares the optional third-person model. It adds an event receiver and deactivates the
		/// child rigidbodies so the Animator drives the body until death turns them back on as a
		/// ragdoll.
		/// </summary>
		void LoadThirdPersonCamera ()
		{
			downPartAnimationName = ANIMATION_IDLE_NORMAL;
			upPartAnimationName = ANIMATION_IDLE_NORMAL;

			ThirdPersonCharacter = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "ThirdPersonCharacter");
			
			if (ThirdPersonCharacter)
			{
				ThirdPersonCharacterModel = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(ThirdPersonCharacter, "Model");
				
				ThirdPersonCharacter.gameObject.AddComponent<AnimatedModelEventReceiver>();
				
				thirdPersonAnimator = ThirdPersonCharacter.GetComponent<Animator>();
				
				RALNEVAN.Basics.BasicFunctions.DeactivateChildsRigidBody(ThirdPersonCharacter.transform);
			}
		}

		bool GetWeaponInHands ()
		{
			return true;
		}

		/// <summary>
		/// The movement checks read the controller's last movement vector: x is sideways and y is
		/// forward, with negative y meaning backward.
		/// </summary>
		bool GetMovingStrafeLeft ()
		{
			return ( actualRALNEVANFirstPersonController.LastMovementVector.x < 0 );
		}
		
		bool GetMovingStrafeRight ()
		{
			return ( actualRALNEVANFirstPersonController.LastMovementVector.x > 0 );
		}
		
		/// <summary>
		/// For AI the agent's horizontal speed also counts. With the defaults, 1.5 or more counts
		/// as walking forward, and in GetRunning 3.5 or more counts as running.
		/// </summary>
		bool GetMovingForward ()
		{
			if (AIEnabled)
			{
				Vector3 v = AIAgent.velocity;
				v.y = 0;
				if (v.magnitude >= AIWalkingSpeed - 0.5f)
				{
					return true;
				}
			}
			
			return (actualRALNEVANFirstPersonController.LastMovementVector.y > 0);
		}
		
		bool GetMovingBackward ()
		{
			return (actualRALNEVANFirstPersonController.LastMovementVector.y < 0);
		}
		
		bool GetRunning ()
		{
			if (AIEnabled)
			{
				Vector3 v = AIAgent.velocity;
				v.y = 0;
				if (v.magnitude >= AIRunningSpeed - 0.5f)
				{
					return true;
				}
			}

			// A forward input of 0.5 or more counts as running, so running input is also forward
			// movement.
			return ( actualRALNEVANFirstPersonController.LastMovementVector.y >= 0.5f );
		}
		
		/// <summary>
		/// On death it switches to the ragdoll: the agent, Animator, both controllers and the
		/// collider object are turned off and the child rigidbodies are activated. While alive, the
		/// leg state is chosen by movement, and later checks win; backward overrides running or
		/// walking, which override strafing. The upper state follows the weapon type.
		/// </summary>
		void UpdateThirdPersonCamera ()
		{
			if (ThirdPersonCharacter)
			{
				if (GetDeadState())
				{
					if (AIAgent)
					{
						AIAgent.enabled = false;
					}
					
					thirdPersonAnimator.enabled = false;
					
					actualRALNEVANFirstPersonController.enabled = false;
					actualCharacterController.enabled = false;
					
					CharacterRigidBody.gameObject.SetActive(false);
					
					RALNEVAN.Basics.BasicFunctions.ActivateChildsRigidBody(ThirdPersonCharacter.transform);
				}
				else
				{
					ThirdPersonCharacter.gameObject.SetActive(true);

					downPartAnimationName = ANIMATION_IDLE_NORMAL;
					upPartAnimationName = ANIMATION_IDLE_NORMAL;

					if (GetMovingStrafeLeft())
					{
						SetAnimationNameByLayer(DOWN_PART_LAYER, ANIMATION_WALKING_LEFT_NORMAL);
					}
					
					if (GetMovingStrafeRight())
					{
						SetAnimationNameByLayer(DOWN_PART_LAYER, ANIMATION_WALKING_RIGHT_NORMAL);
					}
					
					if (GetRunning())
					{
						SetAnimationNameByLayer(DOWN_PART_LAYER, ANIMATION_RUNNING_FORWARD_NORMAL);
					}
					else
						if (GetMovingForward())
					{
						SetAnimationNameByLayer(DOWN_PART_LAYER, ANIMATION_WALKING_FORWARD_NORMAL);
					}
					
					if (GetMovingBackward())
					{
						SetAnimationNameByLayer(DOWN_PART_LAYER, ANIMATION_WALKING_BACKWARD_NORMAL);
					}
					


					switch (GetActualWeapon().weaponType)
					{
					case GenericWeapon.WeaponType.basicGun:
						SetAnimationNameByLayer(UP_PART_LAYER, ANIMATION_PISTOL_ARMED);
						break;
					case GenericWeapon.WeaponType.shotgun:
						SetAnimationNameByLayer(UP_PART_LAYER, ANIMATION_RIFLE_ARMED);
						break;
					case GenericWeapon.WeaponType.rifle:
						SetAnimationNameByLayer(UP_PART_LAYER, ANIMATION_RIFLE_ARMED);
						break;
					case GenericWeapon.WeaponType.machinegun:
						SetAnimationNameByLayer(UP_PART_LAYER, ANIMATION_RIFLE_ARMED);
						break;
					case GenericWeapon.WeaponType.grenadeLauncher:
						SetAnimationNameByLayer(UP_PART_LAYER, ANIMATION_RIFLE_ARMED);
						break;
					case GenericWeapon.WeaponType.bazooka:
						SetAnimationNameByLayer(UP_PART_LAYER, ANIMATION_BAZOOKA_ARMED);
						break;
					case GenericWeapon.WeaponType.noWeapon:
						if (GetRunning())
						{
							SetAnimationNameByLayer(UP_PART_LAYER, ANIMATION_RUNNING_FORWARD_NORMAL);
						}
						else
						{
							SetAnimationNameByLayer(UP_PART_LAYER, ANIMATION_IDLE_NORMAL);
						}
						break;
					}
					
					
					HandleAnimations();
				}
			}
		}

		/// <summary>
		/// LateUpdate runs after Unity applies the Animator pose, so the spine turn here adds on
		/// top of the animated pose each frame.
		/// </summary>
		void LateUpdate ()
		{
			if (ThirdPersonCameraEnabled)
			{
				CheckSpineIK();
			}
		}
		
		/// <summary>
		/// Only for a living player with a spine assigned. Negating the camera pitch keeps the
		/// upper body aimed where the camera looks. Strafing uses the lateral fix, running the
		/// running fix, and any other case the forward fix.
		/// </summary>
		void CheckSpineIK ()
		{
			if (!GetDeadState())
			{
				if (!AIEnabled)
				{
					if (MainSpine)
					{
						switch (MainSpineRotationType)
						{
						case cMainSpineRotationType.X:
							MainSpineRotation.x = -actualRALNEVANFirstPersonController.GetMouseLook().CameraRotation.x;
							break;
						case cMainSpineRotationType.Y:
							MainSpineRotation.y = -actualRALNEVANFirstPersonController.GetMouseLook().CameraRotation.x;
							break;
						case cMainSpineRotationType.Z:
							MainSpineRotation.z = -actualRALNEVANFirstPersonController.GetMouseLook().CameraRotation.x;
							break;
						}
						
						Vector3 spineRotation = MainSpineRotation;
						
						float fix = spineFixForForward;
						
						if (GetWeaponInHands())
						{
							if ((GetMovingBackward()) || (GetMovingBackward()))
							{
								fix = spineFixForForward;
							}
							else
								if ((GetMovingStrafeLeft()) || (GetMovingStrafeRight()))
							{
								fix = spineFixForLateral;
							}
							else
								if (GetRunning())
							{
								fix = spineFixForRunning;
							}
						}
						
						switch (MainSpineRotationType)
						{
						case cMainSpineRotationType.X:
							spineRotation.x+=fix;
							break;
						case cMainSpineRotationType.Y:
							spineRotation.y+=fix;
							break;
						case cMainSpineRotationType.Z:
							spineRotation.z+=fix;
							break;
						}

						// Rotate adds to the pose the Animator wrote this frame, so the turn does
						// not build up across frames.
						MainSpine.Rotate(spineRotation);
					}
				}
			}
		}
		
		/// <summary>
		/// Any layer index other than 0 or 1 is ignored.
		/// </summary>
		void SetAnimationNameByLayer (int layer, string name)
		{
			switch (layer)
			{
			case DOWN_PART_LAYER:
				downPartAnimationName = name;
				break;
			case UP_PART_LAYER:
				upPartAnimationName = name;
				break;
			}
		}
		
		public float AnimationSpeed {get {return animationSpeed;} set {animationSpeed = value;} }
		
		/// <summary>
		/// Applies only when actorAlwaysVissibleRenderer is set. A living or visible model lets the
		/// Animator cull completely. A dead, unseen model keeps animating until the counter runs
		/// out.
		/// </summary>
		void HandleCulling ()
		{
			if (actorAlwaysVissibleRenderer)
			{
				if (ThirdPersonCharacterModel)
				{
					if ( (!GetDeadState()) || (ThirdPersonCharacterModel.GetComponent<Renderer>().isVisible) || (cullingProtectionCounter <= 0) )
					{
						cullingProtectionCounter = 1;
						thirdPersonAnimator.cullingMode = AnimatorCullingMode.CullCompletely;
					}
					else
					{
						cullingProtectionCounter --;
						thirdPersonAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
					}
				}
			}
		}
		
		/// <summary>
		/// Applies overrides in order, so later ones win: hit on the upper layer, jumping on the
		/// legs, attacks on the upper layer, and falling on both. The leg layer cross-fades only
		/// when it is not already blending and is not already in the wanted state.
		/// </summary>
		void HandleAnimations ()
		{
			thirdPersonAnimator.applyRootMotion = false;
			thirdPersonAnimator.enabled = (!GetDeadState());
			
			HandleCulling();
			
			if (receivingShoot)
			{
				SetAnimationNameByLayer(UP_PART_LAYER, ANIMATION_RECEIVING_HIT);
			}
			
			if (actualRALNEVANFirstPersonController.IsJumping)
			{
				SetAnimationNameByLayer(DOWN_PART_LAYER, ANIMATION_FALLING);
			}
			
			if (doingAnAttack)
			{
				switch (strikeAnimationIndex)
				{
					
				case 0: 
					SetAnimationNameByLayer(UP_PART_LAYER, ANIMATION_ATTACK_1);
					break;
					
				case 1: 
					SetAnimationNameByLayer(UP_PART_LAYER, ANIMATION_ATTACK_2);
					break;
					
				case 2: 
					SetAnimationNameByLayer(UP_PART_LAYER, ANIMATION_ATTACK_3);
					break;
				}
			}

			if (GetFalling())
			{
				SetAnimationNameByLayer(DOWN_PART_LAYER, ANIMATION_FALLING);
				SetAnimationNameByLayer(UP_PART_LAYER, ANIMATION_FALLING);
			}

			thirdPersonAnimator.speed = animationSpeed;
			
			AnimatorStateInfo downPartState = thirdPersonAnimator.GetCurrentAnimatorStateInfo(DOWN_PART_LAYER);
			if (!thirdPersonAnimator.IsInTransition (DOWN_PART_LAYER))
			{
				if (alwaysPlayAnimations)
				{
					thirdPersonAnimator.Play(upPartAnimationName, DOWN_PART_LAYER);
				}
				else
					if (!downPartState.IsName(downPartAnimationName))
				{
					thirdPersonAnimator.CrossFade(downPartAnimationName, transitionDuration, DOWN_PART_LAYER, normalizedTime);
				}
			}
			
			AnimatorStateInfo upPartState = thirdPersonAnimator.GetCurrentAnimatorStateInfo(UP_PART_LAYER);
			bool replayUpPart = true;
			
			// replayUpPart is always true, so the upper layer is replayed every frame and the
			// CrossFade branch is never taken.
			if ((replayUpPart || alwaysPlayAnimations) || (doingAnAttack) || (receivingShoot))
			{
				// Once the upper layer passes 99 percent of its state, the one-shot attack and hit
				// flags clear, and the next frame returns to the weapon-based pose.
				if (upPartState.normalizedTime > 0.99f)
				{
					doingAnAttack = false;
					receivingShoot = false;
				}
				
				thirdPersonAnimator.Play(upPartAnimationName, UP_PART_LAYER);
			}
			else
			if ((!thirdPersonAnimator.IsInTransition (UP_PART_LAYER)))
			{
				if (!upPartState.IsName(upPartAnimationName))
				{
					thirdPersonAnimator.CrossFade(upPartAnimationName, transitionDuration, UP_PART_LAYER, normalizedTime);
				}
			}
		}

		/// <summary>
		/// Clears the meshes of the five weapon bases so that only the instantiated weapon models
		/// are drawn. Each instance is parented by type to its base or type container with an
		/// identity local transform. weaponList keeps the prefab order, which is what
		/// selectedWeapon indexes.
		/// </summary>
		void CreateWeapons ()
		{
			WeaponBase_BasicGun.GetComponent<MeshFilter>().sharedMesh 		= null;
			WeaponBase_ShotGun.GetComponent<MeshFilter>().sharedMesh 		= null;
			WeaponBase_Rifle.GetComponent<SkinnedMeshRenderer>().sharedMesh 		= null;
			WeaponBase_MachineGun.GetComponent<SkinnedMeshRenderer>().sharedMesh 	= null;
			WeaponBase_Bazooka.GetComponent<SkinnedMeshRenderer>().sharedMesh 		= null;

			Transform rifleTypeContainer = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "RifleType_Container");
			Transform machinegunTypeContainer = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "MachineGunType_Container");
			Transform bazookaTypeContainer = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "BazookaType_Container");

			for (int i=0; i<weaponPrefabList.Count; i++)
			{
				GenericWeapon weapon = Instantiate(weaponPrefabList[i]);
				weapon.name = weaponPrefabList[i].name;

				switch (weapon.weaponType)
				{
				case GenericWeapon.WeaponType.basicGun:
					weapon.transform.parent = WeaponBase_BasicGun.transform;
					break;

				case GenericWeapon.WeaponType.shotgun:
					weapon.transform.parent = WeaponBase_ShotGun.transform;
					break;

				case GenericWeapon.WeaponType.rifle:
					weapon.transform.parent = rifleTypeContainer.transform;
					break;

				case GenericWeapon.WeaponType.grenadeLauncher:
					weapon.transform.parent = rifleTypeContainer.transform;
					break;

				case GenericWeapon.WeaponType.noWeapon:
					weapon.transform.parent = rifleTypeContainer.transform;
					break;

				case GenericWeapon.WeaponType.machinegun:
					weapon.transform.parent = machinegunTypeContainer.transform;
					break;

				case GenericWeapon.WeaponType.bazooka:
					weapon.transform.parent = bazookaTypeContainer.transform;
					break;
				}
				weapon.transform.localScale = Vector3.one;
				weapon.transform.localPosition = Vector3.zero;
				weapon.transform.localRotation = Quaternion.identity;

				weaponList.Add(weapon);
			}
		}

		/// <summary>
		/// The E key or the SpotLight button toggles the light.
		/// </summary>
		void HandleSpotlight ()
		{
			if ((Input.GetKeyDown(KeyCode.E)) || (RALNEVANCrossPlatformInputManager.GetButtonUp("SpotLight")))
			{
				SetSpotLightState(!spotlight.enabled);
			}
		}

		public void SetSpotLightState (bool sps)
		{
			spotlight.enabled = sps;
		}
		
		/// <summary>
		/// Only for the player. At half time scale, deltaTime is scaled as well, so full power at
		/// 50 per second lasts 2 game seconds, or about 4 real seconds. After 9 seconds off, it
		/// recharges at 20 per second and needs 5 seconds from empty to full. fixedDeltaTime is
		/// scaled with timeScale (0.02 becomes 0.01) so physics keeps the same number of steps per
		/// real second.
		/// </summary>
		void HandleBulletTime ()
		{
			if (!AIEnabled)
			{
				if ((Input.GetKeyDown(KeyCode.Q)) || (RALNEVANCrossPlatformInputManager.GetButtonUp("BulletTime")))
				{
					bulletTimeEnabled = !bulletTimeEnabled;
				}
				
				float timeScale = 1;
				
				if (bulletTimePower <= 0)
				{
					bulletTimePower = 0;
					bulletTimeEnabled = false;
				}
				
				if (GetDeadState())
				{
					bulletTimeEnabled = false;
				}
				
				if (bulletTimeEnabled)
				{
					timeScale = 0.5f;
					bulletTimePower -= 50 * Time.deltaTime;
					
					timeBeforeReloadingBulletTime = 9;
				}
				else
				{
					if (timeBeforeReloadingBulletTime <= 0)
					{
						timeBeforeReloadingBulletTime = 0;
						bulletTimePower += 20 * Time.deltaTime;
						if (bulletTimePower > 100)
						{
							bulletTimePower = 100;
						}
					}
					
					timeBeforeReloadingBulletTime -= Time.deltaTime;
				}
				
				Time.timeScale = timeScale;
				Time.fixedDeltaTime = 0.02f * timeScale;
			}
		}
		
		public bool GetBulletTimeEnabled ()
		{
			return bulletTimeEnabled;
		}
		
		public float GetBulletTimePower ()
		{
			return bulletTimePower;
		}

		/// <summary>
		/// If the selected weapon was empty before the reload, it is lowered, so the state jumps to
		/// takeWeapon to bring it back up.
		/// </summary>
		public void ReloadAllWeapons ()
		{
			BasicFunctions.ShowBasicMessage("ALL WEAPONS REALOADED!", 2);

			bool neededAmmo = GetWeNeedAmmo();
			for (int i=0; i<weaponList.Count; i++)
			{
				weaponList[i].Reload();
			}

			if (neededAmmo)
			{
				GoToActualGuardAnimation();
				weaponState = WeaponState.takeWeapon;
			}
		}

		/// <summary>
		/// Reloads only the rifle type.
		/// </summary>
		public void ReloadAKTypeWeapons ()
		{
			BasicFunctions.ShowBasicMessage("RIFLE TYPE REALOADED!", 2);

			for (int i=0; i<weaponList.Count; i++)
			{
				if (weaponList[i].weaponType == GenericWeapon.WeaponType.rifle)
				{
					weaponList[i].Reload();
				}
			}
		}

		public void ReloadGrenadeLauncherTypeWeapons ()
		{
			BasicFunctions.ShowBasicMessage("GRENADE LAUNCHER TYPE REALOADED!", 2);

			for (int i=0; i<weaponList.Count; i++)
			{
				if (weaponList[i].weaponType == GenericWeapon.WeaponType.grenadeLauncher)
				{
					weaponList[i].Reload();
				}
			}
		}
		
		public void ReloadBasicGunTypeWeapons ()
		{
			BasicFunctions.ShowBasicMessage("BASIC GUN TYPE REALOADED!", 2);

			for (int i=0; i<weaponList.Count; i++)
			{
				if (weaponList[i].weaponType == GenericWeapon.WeaponType.basicGun)
				{
					weaponList[i].Reload();
				}
			}
		}
		
		public void ReloadShotGunTypeWeapons ()
		{
			BasicFunctions.ShowBasicMessage("SHOTGUN TYPE REALOADED!", 2);

			for (int i=0; i<weaponList.Count; i++)
			{
				if (weaponList[i].weaponType == GenericWeapon.WeaponType.shotgun)
				{
					weaponList[i].Reload();
				}
			}
		}

		public void ReloadMachineGunTypeWeapons ()
		{
			BasicFunctions.ShowBasicMessage("MACHINEGUN TYPE REALOADED!", 2);

			for (int i=0; i<weaponList.Count; i++)
			{
				if (weaponList[i].weaponType == GenericWeapon.WeaponType.machinegun)
				{
					weaponList[i].Reload();
				}
			}
		}

		public void ReloadBazookaTypeWeapons ()
		{
			BasicFunctions.ShowBasicMessage("BAZOOKA TYPE REALOADED!", 2);

			for (int i=0; i<weaponList.Count; i++)
			{
				if (weaponList[i].weaponType == GenericWeapon.WeaponType.bazooka)
				{
					weaponList[i].Reload();
				}
			}
		}

		/// <summary>
		/// Gives every bazooka in the list one round through ReloadOne.
		/// </summary>
		public void AddANewMisilToBazookaTypeWeapons ()
		{
			BasicFunctions.ShowBasicMessage("NEW MISIL REALOADED!", 2);

			for (int i=0; i<weaponList.Count; i++)
			{
				if (weaponList[i].weaponType == GenericWeapon.WeaponType.bazooka)
				{
					weaponList[i].ReloadOne();
				}
			}
		}

		string GetSelectedWeaponName ()
		{
			return weaponList[selectedWeapon].weaponName;
		}

		/// <summary>
		/// A real change sets takeWeapon and runs one forced update at once, so the renderers
		/// switch in the same call. The bullet count is set in either case. weapon must be a valid
		/// index into weaponList.
		/// </summary>
		public void SetSelectedWeapon (int weapon, int actualBullets)
		{
			if (weapon != selectedWeapon)
			{
				selectedWeapon = weapon;
				weaponState = WeaponState.takeWeapon;
				UpdateWeaponStates(true);
			}

			weaponList[selectedWeapon].ActualBullets = actualBullets;
		}

		public int GetSelectedWeapon ()
		{
			return selectedWeapon;
		}

		/// <summary>
		/// Defers to the selected weapon's own ammo check.
		/// </summary>
		bool GetWeNeedAmmo ()
		{
			return weaponList[selectedWeapon].GetWeNeedAmmo();
		}

		void DecreaseActualWeaponActualBullets (string zone)
		{
			weaponList[selectedWeapon].DecreaseActualWeaponActualBullets("DecreaseActualWeaponActualBullets in "+zone);
			TestIfWeHaveAmmoToShowTheMessage ();
		}
		
		public bool GetActualWeaponIsAWeapon()
		{
			return !( weaponList[selectedWeapon].weaponType == GenericWeapon.WeaponType.noWeapon);
		}
		
		public int GetActualWeaponActualBullets()
		{
			return weaponList[selectedWeapon].ActualBullets;
		}

		public int GetActualWeaponBulletsPerShoot()
		{
			return weaponList[selectedWeapon].BulletsPerShoot;
		}
		
		public int GetActualWeaponMaxBullets()
		{
			return weaponList[selectedWeapon].MaxBullets;
		}

		float GetActualWeaponDamage ()
		{
			return weaponList[selectedWeapon].Damage;
		}

		public bool GetActualWeaponRecoilEnabled ()
		{
			return weaponList[selectedWeapon].RecoilEnabled;
		}

		public float GetActualWeaponRecoilSpeed ()
		{
			return weaponList[selectedWeapon].RecoilSpeed;
		}

		public Transform GetActualWeaponLaunchZone ()
		{
			return weaponList[selectedWeapon].LaunchZone;
		}
		
		float GetSelectedWeaponFov ()
		{
			return weaponList[selectedWeapon].aimFOV;
		}

		GenericWeapon GetActualWeapon ()
		{
			return weaponList[selectedWeapon];
		}
		
		public float GetActualWeaponDispersion ()
		{
			return weaponList[selectedWeapon].Dispersion;
		}
		
		float GetMinTimeBetweenShoots ()
		{
			return weaponList[selectedWeapon].ShootMinTime;
		}

		float GetShootSpeed ()
		{
			return weaponList[selectedWeapon].ShootSpeed;
		}

		/// <summary>
		/// Walks forward through the list, for at most 2 * Count steps, to the next weapon with
		/// ammo; setting counter to 9999 ends the loop. If none has ammo, the original selection is
		/// restored. Either way the weapon is lowered and raised again. Example: with [A empty, B
		/// empty, C loaded] and A selected, it tries B, then C, and stops.
		/// </summary>
		void TryToChangeWeapon ()
		{
			int last = selectedWeapon;

			int counter = 0;
			while (counter < 2*weaponList.Count)
			{
				counter ++;

				selectedWeapon ++;
				if (selectedWeapon > weaponList.Count-1)
				{
					selectedWeapon = 0;
				}

				if (!GetWeNeedAmmo ())
				{
					counter = 9999;
				}
			}

			if (GetWeNeedAmmo ())
			{
				selectedWeapon = last;
			}

			{
				haveToGoToGuardState = true;
				
				weaponState = WeaponState.leaveWeapon;
			}
		}
		
		/// <summary>
		/// Called every frame while Action is held and after every shot, so an empty weapon is
		/// swapped out as soon as possible.
		/// </summary>
		void TestIfWeHaveAmmoToShowTheMessage ()
		{
			if (GetWeNeedAmmo())
			{
				TryToChangeWeapon();

				BasicFunctions.ShowBasicMessage("YOU NEED AMMO!", 2);
			}
		}

		/// <summary>
		/// Builds MAX_MISIL_NUMBER inactive missiles under this character's own "_MISILS"
		/// container.
		/// </summary>
		void CreatePhyMisils ()
		{
			for (int i=0; i<GenericPhyMisil.MAX_MISIL_NUMBER; i++)
			{
				GameObject go = Instantiate(genericMisil);
				go.transform.parent = misilsContainer.transform;
				go.transform.gameObject.SetActive(false);
				go.name = genericMisil.name;
				
				misilList.Add(go);
			}
		}
		
		/// <summary>
		/// Uses the first missile that is not working. If all are busy, none is launched, but a
		/// round is still deducted. The missile spawns 0.5 units ahead of the launch zone, aimed
		/// along its forward.
		/// </summary>
		void ShootPhyMisil ()
		{
			lastTimeShootCounter = 2;

			PlayWeaponShootSound();

			GameObject freeMisil = null;
			for (int i=0; i<misilList.Count; i++)
			{
				if (!misilList[i].GetComponent<GenericPhyMisil>().GetIsWorking())
				{
					freeMisil = misilList[i];
					break;
				}
			}

			if (freeMisil != null)
			{
				ShowLight(0.25f);

				freeMisil.SetActive(true);
				freeMisil.GetComponent<GenericPhyMisil>().ThrowMisil(this, GetActualWeapon(), GetActualWeaponLaunchZone().transform.position + 0.5f * GetActualWeaponLaunchZone().transform.forward, GetActualWeaponLaunchZone().transform.rotation, GetActualWeaponLaunchZone().transform.forward);
			}
			
			DecreaseActualWeaponActualBullets("ShootPhyMisil");
		}

		/// <summary>
		/// Nine inactive grenades. The container is looked up by name and created only if missing,
		/// so characters share it.
		/// </summary>
		void CreatePhyGrenades ()
		{
			GameObject container = RALNEVAN.Basics.BasicFunctions.CreateContainerIfNotExists("_PHY_GRENADES");

			for (int i=0; i<9; i++)
			{
				GenericPhyGrenade grenade = Instantiate(genericGrenade).GetComponent<GenericPhyGrenade>();
				grenade.name = genericGrenade.name;
				grenade.transform.parent = container.transform;
				grenade.gameObject.SetActive(false);

				phyGrenadeList.Add(grenade);
			}
		}
		
		/// <summary>
		/// Launches from the ring buffer and wraps after the last grenade. A shot with more
		/// grenades than the pool holds relaunches ones already thrown. Destroyed entries are
		/// logged and skipped, but still advance the index.
		/// </summary>
		void ShootNewPhyGrenade(MainCharacter shooter, int numberOfGrenadesOfTheShoot, string zone)
		{
			for (int i=0; i<numberOfGrenadesOfTheShoot; i++)
			{
				GenericPhyGrenade g = phyGrenadeList [actualPhyGrenadeIndex];

				if ((g)&&(g.gameObject))
				{
					g.gameObject.SetActive(true);
					g.LaunchGrenade(this, GetActualWeapon());
				}
				else
				{
					Debug.Log("NOTE -> phy grenade already destroyed -> actualPhyGrenadeIndex: "+actualPhyGrenadeIndex);
				}

				actualPhyGrenadeIndex++;
				if (actualPhyGrenadeIndex >= phyGrenadeList.Count)
				{
					actualPhyGrenadeIndex = 0;
				}
			}
		}
		
		/// <summary>
		/// Forty inactive bullets in a container shared by name across characters.
		/// </summary>
		void CreatePhyBullets ()
		{
			GameObject container = RALNEVAN.Basics.BasicFunctions.CreateContainerIfNotExists("_PHY_BULLETS");

			for (int i=0; i<40; i++)
			{
				GenericPhyBullet bullet = Instantiate(genericBullet).GetComponent<GenericPhyBullet>();
				bullet.name = genericBullet.name;
				bullet.transform.parent = container.transform;
				bullet.gameObject.SetActive(false);

				phyBulletList.Add(bullet);
			}
		}

		/// <summary>
		/// Surfaces carrying DecalAndParticleType get a particle chosen from the hit. All others
		/// get a spark and a decal. Each effect is skipped when its handler is absent.
		/// </summary>
		public void CatchBulletHit (RaycastHit hit)
		{
			if (hit.collider.gameObject.GetComponent<DecalAndParticleType>())
			{
				if (ParticleHandler.Singleton)
				{
					ParticleHandler.Singleton.AddParticle(hit);
				}
			}
			else
			{
				if (ParticleHandler.Singleton)
				{
					ParticleHandler.Singleton.NewSpark(hit.point, hit.normal);
				}

				if (DecalHandler.Singleton)
				{
					DecalHandler.Singleton.AddDecal(hit);
				}
			}
		}
		
		/// <summary>
		/// Fires BulletsPerShoot grenades but makes a single ammo call for the shot. It also resets
		/// the fire-rate counter and flags a recent shot for 2 seconds.
		/// </summary>
		void ShootGrenade(string zone)
		{
			lastTimeShootCounter = 2;
			counterBetweenShoots = 0;
			
			int numberOfGrenadesOfTheShoot = GetActualWeaponBulletsPerShoot();

			PlayWeaponShootSound();

			ShowLight(0.05f);
			
			ShootNewPhyGrenade(this, numberOfGrenadesOfTheShoot, zone);
			DecreaseActualWeaponActualBullets("ShootGrenade");
		}

		/// <summary>
		/// Fires BulletsPerShoot bullets from the pool; for example 8 shotgun pellets use 8
		/// consecutive slots, wrapping from 39 to 0. Each bullet is given this shooter, the weapon,
		/// 4, its dispersion and the launch zone's rotation. The weapon's ammo is decreased once
		/// per shot.
		/// </summary>
		void ShootSimpleBullets (string zone)
		{
			lastTimeShootCounter = 2;
			counterBetweenShoots = 0;
			
			int numberOfBulletsOfTheShoot = GetActualWeaponBulletsPerShoot();

			PlayWeaponShootSound();

			ShowLight(0.05f);

			for (int i=0; i<numberOfBulletsOfTheShoot; i++)
			{
				GenericPhyBullet g = phyBulletList [actualPhyBulletIndex];

				if ((g)&&(g.gameObject))
				{
					g.gameObject.SetActive(true);
					g.ShootBullet(this, GetActualWeapon(), 4, GetActualWeaponDispersion(), GetActualWeaponLaunchZone().rotation);
				}
				else
				{
					Debug.Log("NOTE -> phy bullet already destroyed -> actualPhyBulletIndex: "+actualPhyBulletIndex);
				}

				actualPhyBulletIndex++;
				if (actualPhyBulletIndex >= phyBulletList.Count)
				{
					actualPhyBulletIndex = 0;
				}
			}
			
			DecreaseActualWeaponActualBullets("ShootSimpleBullets in "+zone);
		}

		/// <summary>
		/// Registers in the shared list before Load, so other characters can target this one from
		/// their next update.
		/// </summary>
		void Start () {
			MainCharacterList.Add(this);

			if (!AIEnabled)
			{
				Singleton = this;
			}
			
			Load();
		}

		/// <summary>
		/// Takes this character out of the shared list, and out of Singleton if it is there.
		/// </summary>
		void OnDestroy () {
			if (Singleton == this) Singleton = null;
			MainCharacterList.Remove(this);
		}

		/// <summary>
		/// Lets Load run only once, even if something calls it before Start does.
		/// </summary>
		bool needsToBeLoaded = true;
		/// <summary>
		/// The order matters: containers and named objects come first because the later steps use
		/// them, and weapons need the bases found. The third-person lookup must come before the
		/// shadow pass, which is skipped when a model exists. LoadAI uses the camera found earlier.
		/// </summary>
		public void Load ()
		{
			if (!needsToBeLoaded)
			{
				return;
			}
			
			needsToBeLoaded = false;
			
			basePosition = transform.position;
			baseRotation = transform.rotation;
			
			CreateContainers ();
			
			FindSomeImportantObjects ();
			
			CreateCameraAndOthersSpline();
			
			CreateWeapons();

			CreatePhyMisils();
			CreatePhyGrenades();
			CreatePhyBullets();

			LoadThirdPersonCamera();


			DisableAllShadows(transform);

			LoadMainMeshMovementHandle();
			
			LoadProtections();

			LoadAI();
			
			UpdateInputVariables();
		}
		/// <summary>
		/// While paused, time is frozen and every other step is skipped. Otherwise the order
		/// carries dependencies: the AI sets its shot request before UpdateWeaponStates consumes
		/// it, UpdateDead changes the camera offsets before UpdateCameraAndOthers applies them, and
		/// the timers count down after everything that reads them.
		/// </summary>
		protected override void UpdateExtended()
		{
		
						UpdateInputVariables();
						
						if (GenericSceneConfiguration.PAUSE_MODE)
						{
							// With timeScale 0, fixedDeltaTime also becomes 0, and
							// HandleBulletTime restores both once the pause ends.
							Time.timeScale = 0;
							Time.fixedDeltaTime = 0.02f * Time.timeScale;
						}
						else
						{
							UpdateAI();
							
							HandleCursor();
							
							HandleSpotlight();
							
							HandleBulletTime();
							
							HandleWeaponSelection();
							
							HandleWeaponAim();
							
							UpdateWeaponStates(false);
							
							HandleMainMeshMovement();
							
							UpdateLights();
							
							TestIfPostProcessAreAsignedToCamera();
							
							UpdateDead();
							
							UpdateCameraAndOthers();
							
							UpdateMainMeshLocalPosition();

							UpdateThirdPersonCamera();


							UpdateTimers();

							UpdateProtections();


							UpdateDebug();
						}
		}
		#endregion

		#endregion
	}
}
