using UnityEngine;

/// <summary>
/// Useful to disable the receive shadow feature for all the childs
/// </summary>
namespace RALNEVAN.FTS
{
	public class DisableReceiveShadowsForAllInside : MonoBehaviour 
	{
		void Awake()
		{
			// Runs once in Awake, with this object's transform as the root.
			RALNEVAN.Basics.BasicFunctions.DisableReceiveShadowsForAllInside(transform);
		}
	}
}
