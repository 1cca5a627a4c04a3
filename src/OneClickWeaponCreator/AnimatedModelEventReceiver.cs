using UnityEngine;

namespace RALNEVAN.OneClickWeaponCreator
{
	/// <summary>
	/// Put on the third-person model by MainCharacter, so the events of its clips have a receiver.
	/// </summary>
	public class AnimatedModelEventReceiver : MonoBehaviour
	{
	}
}
