/*
 * Collects the ComplexTrafficLight components below it. On its first Update it copies its shared
 * timing and inversion into each light and sets each light's initial state.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RALNEVAN.FTS
{
	public class ComplexTrafficLightsGroup : MonoBehaviour
	{
		public bool inversed;
		[HideInInspector]
		public float timeInOrange;
		[HideInInspector]
		public float timeInGreen=13.0f;
		[HideInInspector]
		public float timeInRed=13.0f;
		
		List<ComplexTrafficLight> ComplexTrafficLightList = new List<ComplexTrafficLight>();
		bool firstTime = true;
		
		void Awake()
		{
			ComplexTrafficLight[] complexTrafficLightListArray = gameObject.GetComponentsInChildren<ComplexTrafficLight>();
			foreach( ComplexTrafficLight t in complexTrafficLightListArray )
			{
				ComplexTrafficLightList.Add(t);
			}
		}
		
		void Update()
		{
			// Doing this on the first Update instead of in Awake lets a ComplexTrafficLightsZone's
			// Awake write its timings into this group first.
			if( firstTime ) 
			{
				firstTime=false;
				for( int i=0; i < ComplexTrafficLightList.Count; i++ ) 
				{
					ComplexTrafficLightList[i].inversed=inversed;
					ComplexTrafficLightList[i].timeInOrange=timeInOrange;
					ComplexTrafficLightList[i].timeInGreen=timeInGreen;
					ComplexTrafficLightList[i].timeInRed=timeInRed;
					ComplexTrafficLightList[i].SetInitialState();
				}
			}
		}
	}
}
