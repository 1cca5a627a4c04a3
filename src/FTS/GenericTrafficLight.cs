using UnityEngine;

namespace RALNEVAN.FTS
{
	/// <summary>
	/// Base class for the traffic lights
	/// </summary>
	public class GenericTrafficLight : RALNEVAN.Generic.GenericTrafficLightBase 
	{
		
	}
}
