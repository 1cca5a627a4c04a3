using UnityEngine;

namespace RALNEVAN.LowPolyCityBuildingsPack
{
	/// <summary>
	/// Used to rotate some object
	/// </summary>
	public class Rotator : MonoBehaviour 
	{
		public Vector3	rotationVector=Vector3.zero;
		
		void Update () 
		{
			// Degrees per second, scaled by frame time so the spin rate does not depend on frame
			// rate.
			transform.Rotate(rotationVector*Time.deltaTime);
		}
	}
}
