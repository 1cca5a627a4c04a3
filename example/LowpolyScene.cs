// The `lowpoly` scene: what the two low-poly packs' prefabs hold, built in code: a spinning
// character and a spinning city sign (Rotator of each pack) and a ragdoll with RagdollConfigurator.
using System.Globalization;
using UnityEngine;

public class LowpolyScene : ExampleScene
{
	public override string Name { get { return "lowpoly"; } }

	public override void Build()
	{
		// The two packs each define their own Rotator, so each is named by its namespace; the
		// character gets a Y-axis vector, the sign a Z-axis one.
		GameObject character = new GameObject("Character");
		character.AddComponent<RALNEVAN.LowPolyCharacterPack.Rotator>().rotationVector = new Vector3(0, 90, 0);
		GameObject sign = new GameObject("CitySign");
		sign.AddComponent<RALNEVAN.LowPolyCityBuildingsPack.Rotator>().rotationVector = new Vector3(0, 0, 45);

		// A root body of mass 2 with one child Arm of mass 1, joined by a CharacterJoint; Report
		// prints both masses and the joint's enableProjection.
		GameObject ragdoll = new GameObject("Ragdoll");
		ragdoll.AddComponent<Rigidbody>().mass = 2;
		GameObject arm = new GameObject("Arm");
		arm.transform.parent = ragdoll.transform;
		arm.AddComponent<Rigidbody>().mass = 1;
		arm.AddComponent<CharacterJoint>();
		// The configurator is added last, once the child body and its joint are in place.
		ragdoll.AddComponent<RALNEVAN.LowPolyCharacterPack.RagdollConfigurator>();
	}

	public override string Report()
	{
		Transform arm = GameObject.Find("Arm").transform;
		return "Character rot=" + F(GameObject.Find("Character").transform.eulerAngles) +
			" CitySign rot=" + F(GameObject.Find("CitySign").transform.eulerAngles) +
			" Ragdoll mass=" + F(GameObject.Find("Ragdoll").GetComponent<Rigidbody>().mass) +
			" Arm mass=" + F(arm.GetComponent<Rigidbody>().mass) +
			" Arm projection=" + arm.GetComponent<CharacterJoint>().enableProjection;
	}

	/// <summary>
	/// Two decimals in the invariant culture, so 90f prints as 90.00 with a dot on any machine; the
	/// other scenes call this so their reports read alike.
	/// </summary>
	public static string F(float v) { return v.ToString("F2", CultureInfo.InvariantCulture); }
	public static string F(Vector3 v) { return "(" + F(v.x) + "," + F(v.y) + "," + F(v.z) + ")"; }
}
