// The `fps` scene: what a level of the first-person weapon pack holds, built in code: a ground with
// a pit floor far below beyond its edge, a wall, a target dummy (an AI character that does nothing),
// the hero with a rifle, a grenade launcher and a bazooka, the bullet, grenade and missile prefabs,
// the hit handlers with blank prefabs, the HUD and the scene's settings (a night scene).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using RALNEVAN.Characters.FirstPerson;
using RALNEVAN.Generic;
using RALNEVAN.OneClickWeaponCreator;

public class FpsScene : ExampleScene
{
	public override string Name { get { return "fps"; } }
	public override int BuildIndex { get { return 2; } }

	public static MainCharacter Hero, Dummy;
	public static GameObject Prefabs;
	static SeenMessage message;

	public override void Build()
	{
		// Prefabs wait under an inactive holder, as assets outside the scene: their clones are active.
		Prefabs = new GameObject("Prefabs");
		Prefabs.SetActive(false);
		Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
		Box("PitFloor", new Vector3(0, -60.5f, 0), new Vector3(200, 1, 200));
		Box("Wall", new Vector3(0, 2, 15), new Vector3(10, 4, 1));
		new GameObject("SceneConfiguration").AddComponent<GenericSceneConfiguration>().NightScene = true;
		ParticleHandler particles = new GameObject("ParticleHandler").AddComponent<ParticleHandler>();
		particles.sparkParticle = Child(Prefabs.transform, "Spark");
		particles.bloodParticle = Child(Prefabs.transform, "Blood");
		DecalHandler decals = new GameObject("DecalHandler").AddComponent<DecalHandler>();
		decals.bulletDecal = Child(Prefabs.transform, "BulletDecal");
		decals.maxDecals = 20;
		new GameObject("LevelEvents", typeof(LevelEvents));
		Hero = BuildHero("Hero", new Vector3(0, 1, 0), false, Weapons());
		Dummy = BuildHero("Dummy", new Vector3(0, 1, 10), true, Weapons());
		// Hits on the dummy show blood and leave no mark.
		DecalAndParticleType flesh = Dummy.gameObject.AddComponent<DecalAndParticleType>();
		flesh.decalType = DecalAndParticleType.DecalType.noDecals;
		flesh.particleType = DecalAndParticleType.ParticleType.blood;
		message = HudPrefab.Build(Hero).gameObject.AddComponent<SeenMessage>();
	}

	public static GameObject Box(string name, Vector3 position, Vector3 size)
	{
		GameObject box = new GameObject(name, typeof(BoxCollider));
		box.transform.position = position;
		box.GetComponent<BoxCollider>().size = size;
		return box;
	}

	public static GameObject Child(Transform parent, string name, params Type[] components)
	{
		GameObject child = new GameObject(name, components);
		child.transform.SetParent(parent, false);
		return child;
	}

	/// <summary>The rifle, grenade launcher and bazooka prefabs, each firing from a LaunchZone 1
	/// unit ahead, with their bullet, grenade and missile prefabs.</summary>
	public static GenericWeapon[] Weapons()
	{
		return new[]
		{
			Weapon("RIFLE", GenericWeapon.WeaponType.rifle, 10, 30, 0.1f),
			Weapon("GRENADE LAUNCHER", GenericWeapon.WeaponType.grenadeLauncher, 40, 3, 0.5f),
			Weapon("BAZOOKA", GenericWeapon.WeaponType.bazooka, 60, 2, 1)
		};
	}

	public static GenericWeapon Weapon(string name, GenericWeapon.WeaponType type, float damage, int bullets, float minTime)
	{
		GenericWeapon w = Child(Prefabs.transform, name).AddComponent<GenericWeapon>();
		w.weaponType = type;
		w.weaponName = name;
		w.Damage = damage;
		w.MaxBullets = w.ActualBullets = bullets;
		w.ShootMinTime = minTime;
		w.aimOffset = new Vector3(-0.2f, 0.05f, 0);
		w.LaunchZone = Child(w.transform, "LaunchZone").transform;
		w.LaunchZone.localPosition = new Vector3(0, 0, 1);
		w.shootSound = new AudioClip { name = name + " shot", length = 0.3f };
		return w;
	}

	/// <summary>A hero as MainCharacter expects it: its named parts, a camera with a sound source,
	/// blank weapon clips of a length, a hit sound and the three projectile prefabs. An AI one (a
	/// target dummy with no side) takes no input.</summary>
	public static MainCharacter BuildHero(string name, Vector3 position, bool ai, GenericWeapon[] weapons)
	{
		GameObject hero = new GameObject(name);
		hero.transform.position = position;
		CharacterController body = hero.AddComponent<CharacterController>();
		body.radius = 0.4f;
		Child(hero.transform, "CharacterRigidBody", typeof(BoxCollider)).GetComponent<BoxCollider>().size = new Vector3(0.6f, 1.8f, 0.6f);
		GameObject camera = Child(Child(hero.transform, "PlayerContainer").transform, "FirstPersonCamera", typeof(Camera), typeof(AudioSource));
		camera.transform.localPosition = new Vector3(0, 0.6f, 0);
		if (!ai) camera.tag = "MainCamera";
		Child(camera.transform, "WeapongLight", typeof(Light));
		Child(camera.transform, "Spotlight", typeof(Light));
		GameObject mesh = Child(Child(camera.transform, "PlayerAim").transform, "MainMesh", typeof(Animation));
		mesh.transform.localPosition = new Vector3(0.2f, -0.2f, 0.2f);
		foreach (string clip in new[] { "All", "RifleGuard", "RifleShoot", "MachinegunGuard", "MachinegunShoot", "BazookaGuard", "BazookaShoot" })
			mesh.GetComponent<Animation>().AddClip(new AnimationClip { length = clip == "BazookaShoot" ? 0.8f : clip.EndsWith("Shoot") ? 0.1f : 0.5f }, "Weapon_" + clip);
		Child(mesh.transform, "HandsOK", typeof(MeshRenderer));
		Child(Child(mesh.transform, "WeaponBase_Rifle", typeof(SkinnedMeshRenderer)).transform, "RifleType_Container");
		Child(Child(mesh.transform, "WeaponBase_MachineGun", typeof(SkinnedMeshRenderer)).transform, "MachineGunType_Container");
		Child(Child(mesh.transform, "WeaponBase_Bazooka", typeof(SkinnedMeshRenderer)).transform, "BazookaType_Container");
		Child(mesh.transform, "WeaponBase_BasicGun", typeof(MeshFilter));
		Child(mesh.transform, "WeaponBase_ShotGun", typeof(MeshFilter));
		Child(mesh.transform, "Bullet");
		Child(mesh.transform, "Box001");
		hero.AddComponent<RALNEVANFirstPersonController>();
		MainCharacter character = hero.AddComponent<MainCharacter>();
		character.AIEnabled = ai;
		character.weaponPrefabList.AddRange(weapons);
		character.HitReceivedSoundList.Add(new AudioClip { name = "Hit", length = 0.2f });
		character.genericBullet = Child(Prefabs.transform, "PhyBullet");
		character.genericBullet.AddComponent<GenericPhyBullet>();
		character.genericGrenade = Child(Prefabs.transform, "Grenade");
		character.genericGrenade.AddComponent<GenericPhyGrenade>().explosion = Child(Prefabs.transform, "Explosion");
		character.genericMisil = Child(Prefabs.transform, "Misil");
		character.genericMisil.AddComponent<GenericPhyMisil>().explosion = Child(Prefabs.transform, "Explosion");
		return character;
	}

	/// <summary>Keeps the last message the HUD showed, until the next report reads it.</summary>
	public class SeenMessage : MonoBehaviour
	{
		public string seen = "";

		void LateUpdate()
		{
			Text t = GameObject.Find("BasicMessage")?.GetComponent<Text>();
			if (t && t.enabled) seen = t.text;
		}

		public string Take()
		{
			string s = seen;
			seen = "";
			return s;
		}
	}

	/// <summary>What a level's pick-ups, traps and zones would do to the hero, on the frame a button
	/// of that name is pressed.</summary>
	public class LevelEvents : MonoBehaviour
	{
		static readonly Dictionary<string, Action<MainCharacter>> events = new Dictionary<string, Action<MainCharacter>>
		{
			{ "Hurt", h => h.ReceiveAttack(30, "Hurt") },
			{ "Medkit", h => h.AddLife(50) },
			{ "Revive", h => h.Resurrect("Revive") },
			{ "OutOfBounds", h => h.ReposionatePlayerToBase("OutOfBounds") },
			{ "SafeZone", h => h.RepositionatePlayerDisabledThisFrame() },
			{ "AmmoBox", h => h.ReloadAllWeapons() },
			{ "RifleAmmo", h => h.ReloadAKTypeWeapons() },
			{ "GrenadeAmmo", h => h.ReloadGrenadeLauncherTypeWeapons() },
			{ "MisilAmmo", h => h.AddANewMisilToBazookaTypeWeapons() }
		};

		void Update()
		{
			foreach (KeyValuePair<string, Action<MainCharacter>> e in events)
				if (Input.GetButtonDown(e.Key)) e.Value(Hero);
		}
	}

	public override string Report()
	{
		Transform eye = Hero.GetComponentInChildren<Camera>().transform;
		string shown = message.Take();
		return "life=" + Text("LifeText") + " " + Hero.weaponPrefabList[Hero.GetSelectedWeapon()].weaponName + " " + Text("BulletText") +
			" gun=" + F(Part(Hero, "MainMesh").localPosition.y) + " fov=" + F(eye.GetComponent<Camera>().fieldOfView) +
			" scale=" + F(Time.timeScale) + " meter=" + F(GameObject.Find("BulletTimeIdentifier").GetComponent<Fadeable>().GetFading()) +
			" spot=" + (Part(Hero, "Spotlight").GetComponent<Light>().enabled ? "on" : "off") + (Hero.GetDeadState() ? " DEAD" : " alive") +
			" pos=" + F(Hero.transform.position) + " yaw=" + F(Hero.transform.eulerAngles.y) + " cam=(" + F(eye.localPosition.y) + "," +
			F(Mathf.DeltaAngle(0, eye.localEulerAngles.x)) + "," + F(Mathf.DeltaAngle(0, eye.localEulerAngles.z)) + ")" +
			" | dummy=" + F(Dummy.GetLife()) + " marks=" + Count("Wall", "BulletDecall") + "," + Count("Ground", "BulletDecall") +
			" sparks=" + Count("_PARTICLES", "Spark(Clone)") + " blood=" + Count("_PARTICLES", "Blood(Clone)") +
			Flying("Grenade") + Flying("Misil") + (GameObject.Find("Explosion(Clone)") ? " BOOM" : "") + (shown != "" ? " msg=\"" + shown + "\"" : "") + HudPrefab.Report();
	}

	public static Transform Part(MainCharacter character, string name) { return RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(character.transform, name); }
	static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }
	static int Count(string parent, string name) { return GameObject.Find(parent).transform.Cast<Transform>().Count(t => t.name == name); }
	static string Flying(string name) { GameObject go = GameObject.Find(name); return go ? " " + name + "@" + F(go.transform.position) : ""; }
	static string F(float v) { return LowpolyScene.F(v); }
	static string F(Vector3 v) { return LowpolyScene.F(v); }
}
