using UnityEngine;

namespace RALNEVAN.FTS
{
	/// <summary>
	/// A point of a TrafficVehiclePath. Normal points, each linked to the next, make the route.
	/// </summary>
	public class TrafficVehiclePathPoint : MonoBehaviour
	{
		public enum cType { normal, special }

		public cType type = cType.normal;
		/// <summary>
		/// The next point of the route.
		/// </summary>
		public TrafficVehiclePathPoint LinkedNormalPathPoint;

		[HideInInspector]
		public TrafficVehiclePath linkedPath;

		/// <summary>
		/// The normal point of the same path linked to this one, or null.
		/// </summary>
		public TrafficVehiclePathPoint LinkedNormalPathPointReverse
		{
			get
			{
				foreach( TrafficVehiclePathPoint point in linkedPath.NormalTrafficVehiclePathPointList )
				{
					if( point && point.LinkedNormalPathPoint == this ) return point;
				}
				return null;
			}
		}
	}
}
