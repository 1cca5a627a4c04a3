using UnityEngine;

namespace RALNEVAN.Generic
{
	/// <summary>
	/// Marks an obstacle: traffic cars touching it stop until it is gone
	/// </summary>
	public class GenericObstacleBase : MonoBehaviour
	{
	}
}
