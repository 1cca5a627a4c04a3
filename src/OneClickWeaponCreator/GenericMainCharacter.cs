using UnityEngine;

namespace RALNEVAN.Generic
{
	/// <summary>
	/// Base of every character the weapon pack drives, the player's or an AI's: whether an AI runs
	/// it, on whose side it is, and the per-frame work its Update hands to the character.
	/// </summary>
	public abstract class GenericMainCharacter : MonoBehaviour
	{
		public enum cAIType
		{
			noAI,
			partner,
			enemy
		}

		public bool AIEnabled;
		public cAIType AIType = cAIType.noAI;

		/// <summary>
		/// True while the character has fired lately.
		/// </summary>
		public abstract bool GetHaveRecenltyShooteed();

		/// <summary>
		/// The character's own per-frame work, called from Update.
		/// </summary>
		protected abstract void UpdateExtended();

		void Update()
		{
			UpdateExtended();
		}
	}
}
