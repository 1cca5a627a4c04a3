// The `squad` scene, built with the fps scene's builders: a ground with a pit floor far below beyond
// its edge, two heroes that MainCharactersHandler switches (a third-person one first, then a
// first-person one), an enemy ahead and a partner nearby that runs slower than the enemy, both
// third-person AI characters.
using UnityEngine;
using RALNEVAN.Generic;
using RALNEVAN.OneClickWeaponCreator;

public class SquadScene : ExampleScene
{
	public override string Name { get { return "squad"; } }

	public static MainCharacter HeroTP, HeroFP, Enemy, Partner;

	public override void Build()
	{
		FpsScene.Prefabs = new GameObject("Prefabs");
		FpsScene.Prefabs.SetActive(false);
		// Made first, so its Start hides the second hero before that hero's own Start.
		GameObject handler = new GameObject("MainCharactersHandler");
		FpsScene.Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(60, 1, 60));
		FpsScene.Box("PitFloor", new Vector3(0, -60.5f, 0), new Vector3(200, 1, 200));
		HeroTP = ThirdPerson(FpsScene.BuildHero("HeroTP", new Vector3(0, 1, 0), false, FpsScene.Weapons()));
		HeroFP = FpsScene.BuildHero("HeroFP", new Vector3(0, 1, 0), false, FpsScene.Weapons());
		Enemy = AI("Enemy", new Vector3(0, 1, 20), 180, GenericMainCharacter.cAIType.enemy);
		Partner = AI("Partner", new Vector3(-3, 1, 4), 0, GenericMainCharacter.cAIType.partner);
		Partner.AIRunningSpeed = 3;
		handler.AddComponent<MainCharactersHandler>().MainCharactersList.AddRange(new[] { HeroTP, HeroFP });
	}

	static MainCharacter AI(string name, Vector3 position, float yaw, GenericMainCharacter.cAIType type)
	{
		MainCharacter c = ThirdPerson(FpsScene.BuildHero(name, position, true, FpsScene.Weapons()));
		c.transform.rotation = Quaternion.Euler(0, yaw, 0);
		c.AIType = type;
		return c;
	}

	/// <summary>Makes a hero third-person: a ThirdPersonCharacter child with an Animator, a "Model"
	/// and a skeleton with ragdoll bodies, whose spine (its Z axis the body's pitch axis, as a
	/// modelling tool leaves it) holds the hand with the weapon bases; the camera goes behind.</summary>
	static MainCharacter ThirdPerson(MainCharacter c)
	{
		Transform third = FpsScene.Child(c.transform, "ThirdPersonCharacter", typeof(Animator)).transform;
		FpsScene.Child(third, "Model", typeof(SkinnedMeshRenderer));
		Transform spine = FpsScene.Child(FpsScene.Child(third, "Hips", typeof(Rigidbody)).transform, "Spine", typeof(Rigidbody)).transform;
		spine.localRotation = Quaternion.Euler(0, -90, 0);
		Transform hand = FpsScene.Child(spine, "RightHand").transform;
		hand.localPosition = new Vector3(0.3f, 0.4f, -0.3f);
		hand.localRotation = Quaternion.Euler(0, 90, 0);
		foreach (string b in new[] { "WeaponBase_Rifle", "WeaponBase_MachineGun", "WeaponBase_Bazooka", "WeaponBase_BasicGun", "WeaponBase_ShotGun" })
			FpsScene.Part(c, b).SetParent(hand, false);
		FpsScene.Part(c, "PlayerContainer").localPosition = new Vector3(0.5f, 0.5f, -3);
		c.MainSpine = spine;
		return c;
	}

	public override string Report()
	{
		return "active=" + (MainCharacter.Singleton ? MainCharacter.Singleton.name : "none") + " | " + Show(HeroTP) + " | " + Show(HeroFP) + " | " +
			Show(Enemy) + " | " + Show(Partner);
	}

	static string Show(MainCharacter c)
	{
		string s = c.name + (c.gameObject.activeSelf ? "" : " hidden") + " " + (c.GetDeadState() ? "DEAD" : "life=" + F(c.GetLife())) + " " +
			c.weaponPrefabList[c.GetSelectedWeapon()].weaponName + "=" + c.GetActualWeaponActualBullets() + " pos=" + F(c.transform.position) + " yaw=" + F(c.transform.eulerAngles.y);
		NavMeshAgent agent = c.GetComponent<NavMeshAgent>();
		if (agent && agent.enabled) s += " v=" + F(agent.velocity.magnitude) + " ->" + (c.actualAITarget ? c.actualAITarget.name : "none");
		Animator a = c.GetComponentInChildren<Animator>();
		if (!a || !c.gameObject.activeSelf) return s;
		if (!a.enabled) return s + " anim=off ragdoll=" + (c.GetComponentInChildren<Rigidbody>().isKinematic ? "kinematic" : "loose");
		Vector3 aim = FpsScene.Part(c, "RightHand").forward;
		return s + " low=" + State(a, 0) + " up=" + State(a, 1) + " aim=" + F((float)System.Math.Asin(-aim.y) * Mathf.Rad2Deg);
	}

	// The states of the third-person model's animator controller.
	static readonly string[] States = { "IdleNormal", "WalkForwardNormal", "WalkBackwardNormal", "WalkStrafeLeft", "WalkStrafeRight", "RunForwardNormal",
		"Falling", "PistolArmed", "RifleArmed", "BazookaArmed", "ReceiveHit", "Attack_1", "Attack_2", "Attack_3" };

	static string State(Animator a, int layer)
	{
		foreach (string n in States) if (a.GetCurrentAnimatorStateInfo(layer).IsName(n)) return n;
		return "-";
	}

	static string F(float v) { return LowpolyScene.F(v); }
	static string F(Vector3 v) { return LowpolyScene.F(v); }
}
