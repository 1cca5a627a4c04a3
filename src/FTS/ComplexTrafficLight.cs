/*
 * A traffic light that colours its renderer green, orange or red and shows actualStateTime in
 * whole seconds on a TimeText child.
 */
using UnityEngine;


namespace RALNEVAN.FTS
{
	/// <summary>
	/// A controllable traffic light of 3 states -> Red, Orange, Green
	/// </summary>
	public class ComplexTrafficLight : GenericTrafficLight 
	{
		public float timeInOrange;

		Renderer actualRenderer=null;
		Transform TimeText=null;

		protected override void AwakeExtended()
		{
			gameObject.AddComponent<GenericObject>();
			actualRenderer = gameObject.GetComponent<Renderer>();
			TimeText = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform,"TimeText");
		}

		public override bool GetRed()
		{
			if( state == eState.Red ) return true;
			// Outside the red state, the light still counts as red once actualStateTime is at or
			// below timeInOrange, so traffic stops during the orange window.
			if( actualStateTime <= timeInOrange ) return true;
			return false;
		}

		protected override void DoOnGreen()
		{
			if( actualRenderer != null )
			{
				Color col = Color.green;
				// Keeps orange at least one second shorter than green: a timeInGreen of 13 and a
				// timeInOrange of 20 give 12.
				timeInOrange = Mathf.Clamp(timeInOrange,0.0f,timeInGreen-1.0f);
				if( actualStateTime <= timeInOrange ) 
				{
					col = new Color(1.0f,0.5f,0.0f);
				} 
				col.a=0.9f;
				actualRenderer.material.color = col;
			}
		}

		protected override void DoOnRed()
		{
			if( actualRenderer != null )
			{
				Color col = Color.red;
				col.a=0.9f;
				actualRenderer.material.color = col;
			}
		}
		protected override void UpdateExtended()
		{
			TimeText.GetComponent<TextMesh>().text = ((int)actualStateTime).ToString() + "s";
		}
	}
}
