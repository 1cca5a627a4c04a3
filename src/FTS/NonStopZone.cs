using UnityEngine;

namespace RALNEVAN.FTS
{
	/// <summary>
	/// Marks a zone the traffic cars drive through: touching it does not stop them
	/// </summary>
	public class NonStopZone : MonoBehaviour
	{
	}
}
