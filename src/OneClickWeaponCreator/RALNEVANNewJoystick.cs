using UnityEngine;

namespace RALNEVAN.SpecialInput
{
	/// <summary>
	/// On-screen joystick. Its area is its position and scale read as fractions of the screen, as
	/// Button2D's; a press (mouse or touch) inside it gives JoystickInput, from -1 to 1 each way from
	/// the area's center, and no press gives zero.
	/// </summary>
	public class RALNEVANNewJoystick : MonoBehaviour
	{
		public static RALNEVANNewJoystick Singleton = null;

		[HideInInspector] public Vector2 JoystickInput = Vector2.zero;

		void Awake()
		{
			Singleton = this;
		}

		void TestPress(Vector2 point)
		{
			Vector2 p = new Vector2((point.x / Screen.width - transform.position.x) / (0.5f * transform.localScale.x),
				(point.y / Screen.height - transform.position.y) / (0.5f * transform.localScale.y));

			if ((Mathf.Abs(p.x) <= 1) && (Mathf.Abs(p.y) <= 1))
			{
				JoystickInput = p;
			}
		}

		void Update()
		{
			JoystickInput = Vector2.zero;

			if (Input.GetMouseButton(0))
			{
				TestPress(Input.mousePosition);
			}

			for (int i=0; i<Input.touchCount; i++)
			{
				TestPress(Input.GetTouch(i).position);
			}
		}
	}
}
