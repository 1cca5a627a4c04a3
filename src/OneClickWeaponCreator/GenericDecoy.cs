using UnityEngine;
using System.Collections.Generic;

namespace RALNEVAN.OneClickWeaponCreator
{
	/// <summary>
	/// A lure: while it works, it draws what is within Influence of it (DecoyHandler). decoyList
	/// holds the lures of the scene.
	/// </summary>
	public class GenericDecoy : MonoBehaviour
	{
		public static List<GenericDecoy> decoyList = new List<GenericDecoy>();

		public float Influence = 10;

		void Awake()
		{
			decoyList.Add(this);
		}

		void OnDestroy()
		{
			decoyList.Remove(this);
		}

		/// <summary>
		/// A lure works while it is active and enabled.
		/// </summary>
		public bool GetIsWorking()
		{
			return isActiveAndEnabled;
		}
	}
}
