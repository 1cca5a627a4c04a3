using UnityEngine;

namespace RALNEVAN.FPS
{
	/// <summary>
	/// Marks the root of an enemy, found from any of its parts by
	/// BasicFunctions.GetParentGenericEnemyBase.
	/// </summary>
	public class GenericEnemyBase : MonoBehaviour
	{
	}
}
