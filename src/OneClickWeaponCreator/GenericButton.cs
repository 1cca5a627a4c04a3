using UnityEngine;
using UnityEngine.UI;
using RALNEVAN.OneClickWeaponCreator;
using RALNEVAN.SpecialInput;

namespace RALNEVAN.Generic
{
	/// <summary>
	/// Base of the on-screen and in-world buttons. A press of the button object named N holds the
	/// input button N while presses keep coming and lets it go once they stop. The button fades in
	/// when shown and takes presses once fully in. Times are real time, so the pause menu works.
	/// </summary>
	public abstract class GenericButton : MonoBehaviour
	{
		[HideInInspector] public float fading = 0;
		public float fadingSpeed = 4;//Fading gained per second
		public float holdTime = 0.2f;//A press holds the button this long, more than the 0.1 s between Button2D's checks

		Graphic graphic;
		float holdCounter = 0;

		void Awake()
		{
			Load();
		}

		/// <summary>
		/// Called from Awake; children load their own parts after base.Load().
		/// </summary>
		protected virtual void Load()
		{
			graphic = GetComponent<Graphic>();
		}

		void OnEnable()
		{
			fading = 0;
		}

		/// <summary>
		/// Fades the button in, shown as the alpha of its image or text.
		/// </summary>
		protected virtual void UpdateExtended()
		{
			fading = Mathf.MoveTowards(fading, 1, fadingSpeed * Time.unscaledDeltaTime);
			Fadeable.SetAlpha(graphic, fading);
		}

		/// <summary>
		/// Lets the input button go once no press has come for holdTime.
		/// </summary>
		protected void UpdatePression()
		{
			if (holdCounter > 0)
			{
				holdCounter -= Time.unscaledDeltaTime;
				if (holdCounter <= 0)
				{
					RALNEVANCrossPlatformInputManager.SetButtonUp(name);
				}
			}
		}

		protected void DoWhenDetected()
		{
			holdCounter = holdTime;
		}

		protected void DoPression()
		{
			RALNEVANCrossPlatformInputManager.SetButtonDown(name);
		}
	}
}
