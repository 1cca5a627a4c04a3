/*
 * In Awake, gives every ComplexTrafficLightsGroup below it synchronizationTime as both its green
 * and red duration, plus the same orange time, before those groups push values to their lights.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RALNEVAN.FTS
{
	public class ComplexTrafficLightsZone : MonoBehaviour
	{
		public float timeInOrange;		
		public float synchronizationTime=13.0f;
		
		List<ComplexTrafficLightsGroup> TrafficLightsGroupList = new List<ComplexTrafficLightsGroup>();		
		
		void Awake()
		{
			ComplexTrafficLightsGroup[] TrafficLightsGroupListArray = gameObject.GetComponentsInChildren<ComplexTrafficLightsGroup>();
			foreach( ComplexTrafficLightsGroup t in TrafficLightsGroupListArray )
			{				
				t.timeInGreen=synchronizationTime;
				t.timeInRed=synchronizationTime;
				t.timeInOrange=timeInOrange;
				TrafficLightsGroupList.Add(t);
			}
		}		
	}
}
