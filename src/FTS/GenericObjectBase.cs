using UnityEngine;

namespace RALNEVAN.Generic
{
	/// <summary>
	/// Base of the objects that work only within a distance of the camera
	/// </summary>
	public abstract class GenericObjectBase : MonoBehaviour
	{
		/// <summary>
		/// When set, the next GetWorkingDistance answers an infinite distance once.
		/// </summary>
		[HideInInspector]
		public bool temporalInfiniteWorkingDistance = false;
		/// <summary>
		/// The object's own working distance. 0 leaves it to the handler.
		/// </summary>
		public float manualWorkingDistance = 0.0f;

		void Start()
		{
			StartExtended();
		}

		protected abstract void StartExtended();

		public abstract float GetWorkingDistance();
	}
}
