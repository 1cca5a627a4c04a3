using UnityEngine;
using UnityEngine.UI;

namespace RALNEVAN.OneClickWeaponCreator
{
	/// <summary>
	/// A fading from 0 (hidden) to 1 (shown), moved by speed per second of real time (so it goes on
	/// while the game is paused) and shown as the alpha of the Image, RawImage or Text on its object.
	/// </summary>
	public class Fadeable : MonoBehaviour
	{
		public float fading = 1;
		public float speed = 1;

		public void IncrementFading()
		{
			fading = Mathf.MoveTowards(fading, 1, speed * Time.unscaledDeltaTime);
		}

		public void DecrementFading()
		{
			fading = Mathf.MoveTowards(fading, 0, speed * Time.unscaledDeltaTime);
		}

		public float GetFading()
		{
			return fading;
		}

		public void SetFading(float f)
		{
			fading = f;
		}

		void LateUpdate()
		{
			SetAlpha(GetComponent<Graphic>(), fading);
		}

		public static void SetAlpha(Graphic graphic, float alpha)
		{
			if (graphic)
			{
				Color c = graphic.color;
				c.a = alpha;
				graphic.color = c;
			}
		}
	}
}
