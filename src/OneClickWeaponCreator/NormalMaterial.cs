using UnityEngine;
using UnityEngine.UI;

namespace RALNEVAN.OneClickWeaponCreator
{
	/// <summary>
	/// The fading, 0 (hidden) to 1 (shown), of a HUD part, shown as the alpha of the Image, RawImage
	/// or Text on its object.
	/// </summary>
	public class NormalMaterial : MonoBehaviour
	{
		float fading = 1;

		public float Fading
		{
			get { return fading; }
			set
			{
				fading = Mathf.Clamp01(value);
				Fadeable.SetAlpha(GetComponent<Graphic>(), fading);
			}
		}

		/// <summary>
		/// Moves the fading by step toward 1 when shown, toward 0 when not.
		/// </summary>
		public void SetFadingByState(bool shown, float step)
		{
			Fading += shown ? step : -step;
		}
	}
}
