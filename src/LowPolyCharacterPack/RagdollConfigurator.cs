using UnityEngine;

namespace RALNEVAN.LowPolyCharacterPack
{
	/// <summary>
	/// Used to configure the ragdoll mass of a RALNEVAN first person character
	/// </summary>
	public class RagdollConfigurator:MonoBehaviour
	{
		public float massMultiplier=6.0f;
		
		void Start()
		{
			ChangeAllChildJoints(transform);
		}
		
		public void ChangeAllChildJoints( Transform src )
		{
			// The root and every descendant are visited, not just direct children.
			if( src.GetComponent<CharacterJoint>() ) {
				src.GetComponent<CharacterJoint>().enableProjection=true;
			}
			if( src.GetComponent<Rigidbody>() ) {
				// Mass is multiplied, not set, so a second call compounds it: 2 becomes 12, then
				// 72.
				src.GetComponent<Rigidbody>().mass=massMultiplier*src.GetComponent<Rigidbody>().mass;
			}
			foreach( Transform child in src ) {
				ChangeAllChildJoints(child);
			}
		}
	}
}
