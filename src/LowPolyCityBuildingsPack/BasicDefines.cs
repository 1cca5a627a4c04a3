using UnityEngine;

namespace RALNEVAN.LowPolyCityBuildingsPack
{
	/// <summary>
	/// Class used to store the core constant data
	/// </summary>
	public class BasicDefines
	{
		/// <summary>
		/// Pack version string. It is a static field, not a const, so it is read at run time.
		/// </summary>
		public static string VERSION="1.0.3.5";
	}
}
