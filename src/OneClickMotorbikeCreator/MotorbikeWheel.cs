using UnityEngine;

namespace RALNEVAN.OneClickMotorbikeCreator
{
	/// <summary>
	/// One wheel of a motorbike: its WheelCollider, the visible wheel and its axle, and what
	/// MotorbikeController keeps for it.
	/// </summary>
	public class MotorbikeWheel
	{
		public WheelCollider collider;
		public Transform wheel;
		public Transform axle;
		public bool drive;
		public float maxSteer;
		
		/// <summary>
		/// Rotation of the visible wheel on X, in degrees.
		/// </summary>
		public float rotation;
		
		/// <summary>
		/// The axle's local start position; the axle moves up and down around its y.
		/// </summary>
		public Vector3 startPos;
		
		/// <summary>
		/// Makes a wheel: a WheelCollider on an object of its own, under the bike at the axle's
		/// position, named by wheelIndex, which then moves on to the next wheel.
		/// </summary>
		public static MotorbikeWheel SetWheelComponent(ref int wheelIndex, Transform bike, Transform wheel, Transform axle, bool drive, float maxSteer, float startY)
		{
			GameObject colliderObject=new GameObject("WheelCollider"+wheelIndex);
			wheelIndex++;
			colliderObject.transform.parent=bike;
			colliderObject.transform.position=axle.position;
			colliderObject.transform.rotation=bike.rotation;
			
			MotorbikeWheel result=new MotorbikeWheel();
			result.collider=colliderObject.AddComponent<WheelCollider>();
			result.wheel=wheel;
			result.axle=axle;
			result.drive=drive;
			result.maxSteer=maxSteer;
			result.startPos=new Vector3(axle.localPosition.x,startY,axle.localPosition.z);
			return result;
		}
	}
}
