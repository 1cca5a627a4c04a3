/*
 * Runs the fps scene frame by frame through the shared Run and Press helpers and reads the results
 * back through MainCharacter, the hero's camera and named scene objects. Every scene test calls
 * Start first, which rebuilds the scene, so the static Hero, Dummy and Eye always point at the
 * current one. Input is given as axis or button strings held for a set number of frames, so each
 * assertion relies on the frame counts before it. The last test skips the scene and checks
 * GenericWeapon on its own.
 */
using System.Linq;
using RALNEVAN.Characters.FirstPerson;
using RALNEVAN.Generic;
using RALNEVAN.OneClickWeaponCreator;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static BasicsTests;

// The `fps` scene's jobs, through MainCharacter as the scene joins it: hero at (0,1,0) facing the
// dummy 10 units ahead, a wall behind it; weapons 0 rifle, 1 grenade launcher, 2 bazooka.
public class WeaponTests
{
	static MainCharacter Hero { get { return FpsScene.Hero; } }
	static MainCharacter Dummy { get { return FpsScene.Dummy; } }
	static Camera Eye { get { return Hero.GetComponentInChildren<Camera>(); } }
	static string Message { get { return GameObject.Find("BasicMessage").GetComponent<Text>().text; } }
	/// <summary>
	/// Local height of the weapon mesh: it sits at -0.2 when ready and drops well below that while
	/// a weapon is being swapped or after death.
	/// </summary>
	static float Gun { get { return FpsScene.Part(Hero, "MainMesh").localPosition.y; } }
	/// <summary>
	/// Counts only direct children of the named parent whose name matches exactly; clones nested
	/// deeper are not counted.
	/// </summary>
	static int Under(string parent, string name) { return GameObject.Find(parent).transform.Cast<Transform>().Count(t => t.name == name); }

	static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual); }

	/// <summary>
	/// Reset comes before Build so nothing is left over from an earlier test, and the single frame
	/// lets the scene's components start before any input.
	/// </summary>
	static void Start()
	{
		Host.Reset();
		new FpsScene().Build();
		Run(1);
	}

	[Fact]
	public void Movement_AxesMoveTheMouseTurnsAndALongFallKills()
	{
		Start();
		Run(30, "Vertical=1");
		Run(30, "Horizontal=-1");
		// Each 30-frame run moves the hero 2.5 units along one axis: forward is +z and left is -x.
		Near(new Vector3(-2.5f, 1, 2.5f), Hero.transform.position);
		Run(10, "Mouse_X=2", "Mouse_Y=2");
		// Degrees per unit of mouse: the saved sensitivities.
		Assert.Equal(20 * RALNEVANFirstPersonController.XSENSITIBITY, Hero.transform.eulerAngles.y, 2);
		// Mouse_X=2 for 10 frames gives 20 units. DeltaAngle turns a wrapped angle such as 340
		// into a signed -20 before the comparison.
		Assert.Equal(-20 * RALNEVANFirstPersonController.YSENSITIBITY, Mathf.DeltaAngle(0, Eye.transform.localEulerAngles.x), 2);
		// A 60 degree yaw makes forward the (0.87, 0, 0.5) direction used for the walk off the
		// edge below.
		Hero.transform.rotation = Quaternion.Euler(0, 60, 0);
		Run(10, "Jump");
		Assert.True(Hero.transform.position.y > 1.2f);
		Run(60);
		Assert.Equal(1, Hero.transform.position.y, 3);
		// Forward now runs along (0.87, 0, 0.5): off the ground's edge at x 20, then 60 units down.
		Run(340, "Vertical=1");
		Run(60);
		// Having fallen below -10 does not kill the hero at once; death arrives during the
		// following 90 frames.
		Assert.True(Hero.transform.position.y < -10 && !Hero.GetDeadState());
		Run(90);
		Assert.True(Hero.GetDeadState());
		Assert.Equal(0, Hero.GetLife());
	}

	[Fact]
	public void Fire_BulletsHitTheDummyAtMostTwiceASecondAndMarkTheWall()
	{
		Start();
		Run(40, "Action");
		// Two shots, the second paced by the shoot clip and the recoil; its hit came within the
		// dummy's half second.
		Assert.Equal(28, Hero.GetActualWeaponActualBullets());
		Assert.Equal(90, Dummy.GetLife());
		Assert.True(Under("_PARTICLES", "Blood(Clone)") > 0);
		Run(20, "Action");
		Assert.Equal(27, Hero.GetActualWeaponActualBullets());
		Assert.Equal(80, Dummy.GetLife());
		// At 10 degrees off the dummy the shots land on the wall: two decals, and the dummy stays
		// at 80.
		Hero.transform.rotation = Quaternion.Euler(0, 10, 0);
		Run(40, "Action");
		Assert.Equal(25, Hero.GetActualWeaponActualBullets());
		Assert.Equal(2, Under("Wall", "BulletDecall"));
		Assert.True(Under("_PARTICLES", "Spark(Clone)") > 0);
		Assert.Equal(80, Dummy.GetLife());
		// Back on guard, the rifle plays its guard clip.
		Run(30);
		Assert.True(FpsScene.Part(Hero, "MainMesh").GetComponent<Animation>().IsPlaying("Weapon_RifleGuard"));
	}

	[Fact]
	public void OutOfAmmo_TheNextLoadedWeaponComesUp_ChangeWeaponCycles_ReloadsRefill()
	{
		Start();
		// The switch is immediate and shows its message; the next switch needs 60 frames before
		// weapon 2 reads as selected.
		Press("ChangeWeapon");
		Assert.Equal("GRENADE LAUNCHER SELECTED!", Message);
		Assert.Equal(1, Hero.GetSelectedWeapon());
		Press("ChangeWeapon");
		Run(60);
		Assert.Equal(2, Hero.GetSelectedWeapon());
		Hero.SetSelectedWeapon(2, 1);
		Run(40, "Action");
		Assert.Equal("YOU NEED AMMO!", Message);
		// Firing the empty bazooka falls back to weapon 0, which still has ammo. The gun first
		// drops below -3 and then rises back to rest.
		Assert.Equal(0, Hero.GetSelectedWeapon());
		Run(15);
		Assert.True(Gun < -3);
		Run(60);
		Assert.Equal(-0.2f, Gun, 3);

		Hero.AddANewMisilToBazookaTypeWeapons();
		Hero.AddANewMisilToBazookaTypeWeapons();
		Hero.AddANewMisilToBazookaTypeWeapons();
		Run(10, "Action");
		// The rifle is refilled to 30 even though a shot was just fired.
		Hero.ReloadAKTypeWeapons();
		Assert.Equal("RIFLE TYPE REALOADED!", Message);
		Assert.Equal(30, Hero.GetActualWeaponActualBullets());
		Press("ChangeWeapon");
		Assert.Equal(3, Hero.GetActualWeaponActualBullets());
		Press("ChangeWeapon");
		Assert.Equal(2, Hero.GetActualWeaponActualBullets());
	}

	[Fact]
	public void GrenadeAndMissile_FlyExplodeAndHurtWhatIsNear()
	{
		Start();
		Press("ChangeWeapon");
		Run(60);
		// A short click, Action held three frames, fires a grenade.
		Run(3, "Action");
		// The launcher starts with 3 grenades, so one shot leaves 2.
		Assert.Equal(2, Hero.GetActualWeaponActualBullets());
		Assert.NotNull(GameObject.Find("Grenade"));
		Run(67);
		Assert.Null(GameObject.Find("Grenade"));
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
		// The blast takes 40 from the dummy 10 units away, while the hero is out of its reach.
		Assert.Equal(60, Dummy.GetLife());
		Assert.Equal(100, Hero.GetLife());

		Press("ChangeWeapon");
		Run(60);
		Run(1, "Action");
		Run(18);
		// The missile leaves late: it has not been fired 18 frames after the press, and it has
		// been fired by 22.
		Assert.Equal(2, Hero.GetActualWeaponActualBullets());
		Run(4);
		Assert.Equal(1, Hero.GetActualWeaponActualBullets());
		Assert.NotNull(GameObject.Find("Misil"));
		Run(20);
		Assert.Null(GameObject.Find("Misil"));
		Assert.True(Dummy.GetDeadState());
	}

	[Fact]
	public void AimNarrowsTheView_BulletTimeHalvesTimeWhileItsMeterLasts_TheSpotlightToggles()
	{
		Start();
		Assert.Equal(40, Eye.fieldOfView);
		Press("Aim");
		Run(10);
		Assert.Equal(20, Eye.fieldOfView);
		Run(30);
		Press("Aim");
		Run(10);
		Assert.Equal(40, Eye.fieldOfView);

		Press("Q");
		Assert.Equal(0.5f, Time.timeScale);
		// At half speed the meter lasts between 230 and 250 frames. Once it is empty the time
		// scale returns to 1 and the power reads 0.
		Run(230);
		Assert.Equal(0.5f, Time.timeScale);
		Run(20);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0, Hero.GetBulletTimePower());

		Light spot = FpsScene.Part(Hero, "Spotlight").GetComponent<Light>();
		Assert.True(spot.enabled);
		Press("E");
		Assert.False(spot.enabled);
		Press("SpotLight");
		Assert.True(spot.enabled);
	}

	[Fact]
	public void LifeAndDeath_HitsRestoreDeathResurrectAndReposition()
	{
		Start();
		Hero.ReceiveAttack(30, "test");
		Hero.ReceiveAttack(30, "test");
		// The second hit landed too soon after the first and was ignored; after 31 frames the next
		// hit lands.
		Assert.Equal(70, Hero.GetLife());
		Run(31);
		Hero.ReceiveAttack(30, "test");
		Hero.AddLife(100);
		Assert.Equal(100, Hero.GetLife());
		Assert.Equal("LIFE RESTORED!", Message);

		Run(31);
		Hero.ReceiveAttack(150, "test");
		Run(60);
		Assert.True(Hero.GetDeadState());
		// The dead camera drops by 1.61 and rolls 80 degrees. The controller is disabled, so the
		// input that follows leaves the hero in place.
		Assert.Equal(0.6f - 1.61f, Eye.transform.localPosition.y, 3);
		Assert.Equal(80, Mathf.Abs(Mathf.DeltaAngle(0, Eye.transform.localEulerAngles.z)), 2);
		Assert.True(Gun < -4);
		Assert.False(Hero.GetComponent<RALNEVANFirstPersonController>().enabled);
		Run(10, "Vertical=1");
		Near(Vector3.up, Hero.transform.position);

		Hero.Resurrect("test");
		Run(60, "Vertical=1");
		Assert.Equal(100, Hero.GetLife());
		Assert.Equal(0, Eye.transform.localEulerAngles.z, 2);
		Assert.Equal(0.6f, Eye.transform.localPosition.y, 3);
		Assert.True(Hero.transform.position.z > 2);
		Hero.ReposionatePlayerToBase("test");
		Near(Vector3.up, Hero.transform.position);
		Assert.Equal("REPOSIONATED!", Message);
		Run(30, "Vertical=1");
		// After this call, the reposition made 50 frames later leaves the hero where it walked,
		// 2.5 ahead.
		Hero.RepositionatePlayerDisabledThisFrame();
		Run(50);
		Hero.ReposionatePlayerToBase("test");
		Assert.Equal(2.5f, Hero.transform.position.z, 3);
	}

	[Fact]
	public void AnAIShotHurtsThePlayerByTheDifficulty()
	{
		Start();
		SceneConnector connector = new GameObject("SceneConnector").AddComponent<SceneConnector>();
		// A disabled connector gives the singleton lookup an instance without running its own
		// updates.
		connector.enabled = false;
		SceneConnector.Singleton = connector;
		GenericSceneConfiguration.DIFFICULTY_MODE = GenericSceneConfiguration.Difficulty.hard;
		Dummy.transform.rotation = Quaternion.Euler(0, 180, 0);
		Run(60);
		for (int i = 0; i < 10; i++)
		{
			Dummy.ForceShoot();
			Run(1);
		}
		// Difficulty is a static, so it is restored before the assertion and does not carry into
		// later tests.
		GenericSceneConfiguration.DIFFICULTY_MODE = GenericSceneConfiguration.Difficulty.easy;
		// Ten forced shots on hard, at 4 life each.
		Assert.Equal(100 - 4 * 10, Hero.GetLife());
	}

	[Fact]
	public void Weapon_SpendsOneBulletAShotAndReloadsUpToItsMaximum()
	{
		Host.Reset();
		GenericWeapon w = new GameObject("W").AddComponent<GenericWeapon>();
		w.MaxBullets = w.ActualBullets = 1;
		// Spending past zero leaves the count at 0, and ReloadOne never goes above MaxBullets.
		w.DecreaseActualWeaponActualBullets("test");
		w.DecreaseActualWeaponActualBullets("test");
		Assert.Equal(0, w.ActualBullets);
		Assert.True(w.GetWeNeedAmmo());
		w.ReloadOne();
		w.ReloadOne();
		Assert.Equal(1, w.ActualBullets);
		w.MaxBullets = 5;
		w.Reload();
		Assert.Equal(5, w.ActualBullets);
		w.weaponType = GenericWeapon.WeaponType.noWeapon;
		w.ActualBullets = 0;
		// A noWeapon never reports needing ammo, even with 0 bullets.
		Assert.False(w.GetWeNeedAmmo());
	}
}
