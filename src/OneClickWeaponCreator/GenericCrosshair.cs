using UnityEngine;

namespace RALNEVAN.OneClickWeaponCreator
{
	/// <summary>
	/// Marks the HUD's crosshair, which MainHUD shows or hides.
	/// </summary>
	public class GenericCrosshair : MonoBehaviour
	{
	}
}

namespace RALNEVAN.UI { }//Named by MainCharacter's usings
