using UnityEngine;
using RALNEVAN.OneClickWeaponCreator;
using RALNEVAN.SpecialInput;

namespace RALNEVAN.Characters.FirstPerson
{
	/// <summary>
	/// Walks a first-person hero on its CharacterController: the Horizontal and Vertical axes (and
	/// the on-screen joystick) move it, gravity pulls it down, Jump lifts it off the ground, and the
	/// look input turns the body and pitches the camera. An AI's controller takes no input.
	/// </summary>
	public class RALNEVANFirstPersonController : MonoBehaviour
	{
		public static float XSENSITIBITY = 2;//Degrees turned per unit of Mouse X
		public static float YSENSITIBITY = 2;//Degrees pitched per unit of Mouse Y

		public float speed = 5;//Units per second at full input
		public float jumpSpeed = 5;
		public float gravityMultiplier = 2;
		public float stickToGroundSpeed = 2;//Downward speed kept on the ground, so it stays grounded
		public bool m_UseFovKick = true;
		public float fovKickAmount = 10;//Degrees the view widens while running, with m_UseFovKick

		[HideInInspector] public bool enableManualJoystickToMoveCamera;//Mouse (or dragged touch) turns the view
		[HideInInspector] public bool enableGyroscopeToMoveCamera;//Turning the device turns the view
		[HideInInspector] public bool enableManualJoystickToMoveCharacter;//The on-screen joystick moves it
		[HideInInspector] public bool AIEnabled;
		[HideInInspector] public bool automaticForwardMovement;
		[HideInInspector] public bool automaticShootOnEnemies;

		MouseLook mouseLook = new MouseLook();
		CharacterController characterController;
		Camera characterCamera;
		Vector3 cameraStandingPosition;
		float baseFov;
		float verticalSpeed;
		bool jumping;
		Vector2 lastMovementVector;

		public bool IsGrounded { get { return characterController.isGrounded; } }
		public bool IsJumping { get { return jumping; } }

		/// <summary>
		/// The last movement input: x strafe, y forward, each -1 to 1.
		/// </summary>
		public Vector2 LastMovementVector { get { return lastMovementVector; } }

		public MouseLook GetMouseLook()
		{
			return mouseLook;
		}

		void Awake()
		{
			characterController = GetComponent<CharacterController>();
			characterCamera = GetComponentInChildren<Camera>();
			baseFov = characterCamera.fieldOfView;
			cameraStandingPosition = characterCamera.transform.localPosition;
			RestartRotations();
		}

		/// <summary>
		/// Takes the present body and camera rotations as the look's start.
		/// </summary>
		public void RestartRotations()
		{
			mouseLook.Init(transform, characterCamera.transform);
		}

		void Update()
		{
			Vector2 move = Vector2.zero;
			Vector2 look = Vector2.zero;
			bool jump = false;

			if (!AIEnabled)
			{
				move = new Vector2(RALNEVANCrossPlatformInputManager.GetAxis("Horizontal"), RALNEVANCrossPlatformInputManager.GetAxis("Vertical"));

				if (enableManualJoystickToMoveCharacter && RALNEVANNewJoystick.Singleton)
				{
					move += RALNEVANNewJoystick.Singleton.JoystickInput;
				}

				// It walks on by itself while nothing else moves it.
				if (automaticForwardMovement && (move == Vector2.zero))
				{
					move.y = 1;
				}

				if (enableManualJoystickToMoveCamera)
				{
					look = new Vector2(XSENSITIBITY * RALNEVANCrossPlatformInputManager.GetAxis("Mouse X"), YSENSITIBITY * RALNEVANCrossPlatformInputManager.GetAxis("Mouse Y"));
				}

				if (enableGyroscopeToMoveCamera)
				{
					// The device's turn rate (radians per second) turns the view by the same angle.
					Vector3 rate = Input.gyro.rotationRateUnbiased;
					look += Mathf.Rad2Deg * Time.deltaTime * new Vector2(-rate.y, rate.x);
				}

				jump = RALNEVANCrossPlatformInputManager.GetButton("Jump");
			}

			Vector3 input = move;
			lastMovementVector = (input.magnitude > 1) ? input.normalized : input;
			mouseLook.LookRotation(transform, characterCamera.transform, look);
			// While alive the camera stands at its height; death drops it while this is disabled.
			characterCamera.transform.localPosition = cameraStandingPosition;

			if (characterController.isGrounded)
			{
				jumping = false;
				verticalSpeed = -stickToGroundSpeed;

				if (jump)
				{
					jumping = true;
					verticalSpeed = jumpSpeed;
				}
			}
			else
			{
				verticalSpeed += gravityMultiplier * Physics.gravity.y * Time.deltaTime;
			}

			Vector3 motion = speed * (lastMovementVector.x * transform.right + lastMovementVector.y * transform.forward);
			motion.y = verticalSpeed;
			characterController.Move(motion * Time.deltaTime);

			// Running (forward input of 0.5 or more) widens the view a little, and it comes back after.
			if (m_UseFovKick)
			{
				float target = baseFov + ((lastMovementVector.y >= 0.5f) ? fovKickAmount : 0);
				characterCamera.fieldOfView = Mathf.MoveTowards(characterCamera.fieldOfView, target, 2 * fovKickAmount * Time.deltaTime);
			}

			if (automaticShootOnEnemies && !AIEnabled)
			{
				ShootIfAnEnemyIsAhead();
			}
		}

		void ShootIfAnEnemyIsAhead()
		{
			RaycastHit hit;

			if (Physics.Raycast(characterCamera.transform.position, characterCamera.transform.forward, out hit))
			{
				MainCharacter target = BasicFunctions.GetParentMainCharacter(hit.transform);

				if (target && (target.AIType == MainCharacter.cAIType.enemy) && !target.GetDeadState())
				{
					GetComponent<MainCharacter>().ForceShoot();
				}
			}
		}
	}

	/// <summary>
	/// Turns the body by yaw and pitches the camera, the pitch kept within minimumX..maximumX so
	/// the view never turns over.
	/// </summary>
	[System.Serializable]
	public class MouseLook
	{
		public float minimumX = -90;
		public float maximumX = 90;

		Vector2 cameraRotation;

		/// <summary>
		/// x is the camera's pitch, y the body's yaw, in degrees.
		/// </summary>
		public Vector2 CameraRotation { get { return cameraRotation; } }

		public void Init(Transform character, Transform camera)
		{
			cameraRotation = new Vector2(Mathf.DeltaAngle(0, camera.localEulerAngles.x), character.localEulerAngles.y);
		}

		/// <summary>
		/// delta.x turns the body right and delta.y pitches the camera up, in degrees.
		/// </summary>
		public void LookRotation(Transform character, Transform camera, Vector2 delta)
		{
			character.Rotate(0, delta.x, 0);
			cameraRotation.x = Mathf.Clamp(cameraRotation.x - delta.y, minimumX, maximumX);
			cameraRotation.y = character.localEulerAngles.y;
			camera.localRotation = Quaternion.Euler(cameraRotation.x, 0, 0);
		}
	}
}
