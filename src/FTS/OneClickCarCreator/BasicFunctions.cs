using UnityEngine;

/// <summary>
/// Some basic functions of the cars
/// </summary>

namespace RALNEVAN.OneClickCarCreator
{
	public class BasicFunctions : MonoBehaviour 
	{
		/// <summary>
		/// Checks t itself first, then each parent. Returns the first match, or null once past the
		/// root.
		/// </summary>
		public static CarController GetParentCarController( Transform t ) 
		{
			Transform T = t;
			while( T != null ) 
			{
				CarController CC = T.gameObject.GetComponent<CarController>();
				if( CC ) return CC;
				T = T.parent;
			}
			return null;
		}
	}
}
