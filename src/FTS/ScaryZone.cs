using UnityEngine;

namespace RALNEVAN.FTS
{
	/// <summary>
	/// Marks a scary zone: the traffic cars drive through it without reacting
	/// </summary>
	public class ScaryZone : MonoBehaviour
	{
	}
}
