using UnityEngine;

namespace RALNEVAN.Basics
{
	/// <summary>
	/// Constant data shared by every pack
	/// </summary>
	public class BasicDefines
	{
		/// <summary>
		/// A far-away point: pooled marks wait there, and its y is the "no ground height yet"
		/// sentinel of the traffic splines.
		/// </summary>
		public static Vector3 TOO_FAR_POSITION=new Vector3(100000.0f,100000.0f,100000.0f);
	}
}
