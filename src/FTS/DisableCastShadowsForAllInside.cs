using UnityEngine;

/// <summary>
/// Useful to disable the shadow casting feature for all the childs
/// </summary>
namespace RALNEVAN.FTS
{
	public class DisableCastShadowsForAllInside : MonoBehaviour 
	{
		void Awake()
		{
			// Runs once in Awake, with this object's transform as the root.
			RALNEVAN.Basics.BasicFunctions.DisableCastShadowsForAllInside(transform);
		}
	}
}
