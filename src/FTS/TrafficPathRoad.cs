using UnityEngine;

namespace RALNEVAN.FTS
{
	/// <summary>
	/// Marks a road: with useTrafficRoadComponent, only these objects give the cars their ground
	/// </summary>
	public class TrafficPathRoad : MonoBehaviour
	{
	}
}
