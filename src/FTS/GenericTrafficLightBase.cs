using UnityEngine;

namespace RALNEVAN.Generic
{
	/// <summary>
	/// A traffic light of 2 states -> Green, Red. Each state lasts its time, then turns.
	/// </summary>
	public class GenericTrafficLightBase : MonoBehaviour
	{
		public enum eState { Green, Red }

		public bool inversed;
		public float timeInGreen=13.0f;
		public float timeInRed=13.0f;

		[HideInInspector]
		public eState state;
		/// <summary>
		/// Seconds left in the actual state.
		/// </summary>
		[HideInInspector]
		public float actualStateTime;

		void Awake()
		{
			AwakeExtended();
		}

		/// <summary>
		/// The first state is green, or red when inversed, with its whole time.
		/// </summary>
		public void SetInitialState()
		{
			state = inversed ? eState.Red : eState.Green;
			actualStateTime = inversed ? timeInRed : timeInGreen;
		}

		void Update()
		{
			actualStateTime-=Time.deltaTime;
			if( actualStateTime <= 0.0f ) 
			{
				if( state == eState.Green ) 
				{
					state = eState.Red;
					actualStateTime = timeInRed;
				}
				else 
				{
					state = eState.Green;
					actualStateTime = timeInGreen;
				}
			}
			if( state == eState.Green ) 
			{
				DoOnGreen();
			}
			else 
			{
				DoOnRed();
			}
			UpdateExtended();
		}

		public virtual bool GetRed()
		{
			return state == eState.Red;
		}

		protected virtual void AwakeExtended() {}
		protected virtual void DoOnGreen() {}
		protected virtual void DoOnRed() {}
		protected virtual void UpdateExtended() {}
	}
}
