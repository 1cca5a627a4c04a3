using UnityEngine;

namespace RALNEVAN.Basics
{
	/// <summary>
	/// Put on a camera, it becomes the real main camera, preferred to Camera.main
	/// </summary>
	public class WeAreTheMainCamera : MonoBehaviour
	{
		public static Camera RealCamera=null;

		void Awake()
		{
			RealCamera=GetComponent<Camera>();
		}
	}
}
