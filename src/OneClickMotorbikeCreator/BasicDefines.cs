using UnityEngine;

namespace RALNEVAN.OneClickMotorbikeCreator
{
	/// <summary>
	/// Class used to store the core constant data
	/// </summary>
	public class BasicDefines
	{
		/// <summary>
		/// Pack version string. It is a static field, not a const, so it is read at run time.
		/// </summary>
		public static string VERSION="1.0.0.0";
		
		/// <summary>
		/// Engine RPM covered by each entry of gearToEnginePerformanceHash.
		/// </summary>
		public static int gearToEnginePerformanceHashStep=500;
		
		/// <summary>
		/// Engine performance table: the torque factor for each gearToEnginePerformanceHashStep
		/// RPM, from 0 up to the engine limit (6000 RPM). Weak near idle, so the light brake
		/// holds a bike at rest, strongest in the middle, falling toward the limit.
		/// </summary>
		public static float[] gearToEnginePerformanceHash={.1f,.3f,.5f,.65f,.8f,.9f,1,1,.95f,.85f,.7f,.5f,.3f};
	}
}
