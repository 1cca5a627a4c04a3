/*
 * Plays the squad scene through BasicsTests' Run and Press and checks its characters' AI, animator
 * layers, hero switching and fall damage. Start resets the world, builds the scene and runs one
 * frame. Face isolates the enemy by hiding the partner and places it d ahead of the heroes at the
 * given yaw, where 180 turns it toward them. The properties read SquadScene's characters afresh on
 * each use.
 */
using RALNEVAN.Generic;
using RALNEVAN.OneClickWeaponCreator;
using UnityEngine;
using Xunit;
using static BasicsTests;

// The `squad` scene's jobs, through MainCharacter and MainCharactersHandler as the scene joins them:
// HeroTP (third person, active) and HeroFP (hidden) at (0,1,0), the Enemy at (0,1,20) facing them,
// the Partner at (-3,1,4); weapons 0 rifle, 1 grenade launcher, 2 bazooka.
public class SquadTests
{
	static MainCharacter TP { get { return SquadScene.HeroTP; } }
	static MainCharacter FP { get { return SquadScene.HeroFP; } }
	static MainCharacter Enemy { get { return SquadScene.Enemy; } }
	static MainCharacter Partner { get { return SquadScene.Partner; } }
	static NavMeshAgent Agent { get { return Enemy.GetComponent<NavMeshAgent>(); } }

	static void Start()
	{
		Host.Reset();
		new SquadScene().Build();
		Run(1);
	}

	static bool Plays(MainCharacter c, int layer, string state) { return c.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(layer).IsName(state); }

	// The enemy alone against the hero: it is placed at distance d, straight ahead, facing yaw.
	static void Face(float d, float yaw)
	{
		Partner.gameObject.SetActive(false);
		Enemy.transform.position = new Vector3(0, 1, d);
		Enemy.transform.rotation = Quaternion.Euler(0, yaw, 0);
	}

	[Fact]
	public void AI_TheEnemyClosesInStopsAndShootsTheHeroTimesTheDifficulty()
	{
		Start();
		// An inactive object holding a SceneConnector becomes the Singleton so the difficulty
		// multiplier applies, and finally puts difficulty back to easy for later tests.
		GameObject connector = new GameObject("SceneConnector");
		connector.SetActive(false);
		SceneConnector.Singleton = connector.AddComponent<SceneConnector>();
		GenericSceneConfiguration.DIFFICULTY_MODE = GenericSceneConfiguration.Difficulty.hard;
		try
		{
			Assert.False(FpsScene.Part(Enemy, "FirstPersonCamera").gameObject.activeSelf);
			// The agent stops 5 short of its target, so from 12 away the enemy ends 5 to 5.5 from
			// the hero.
			Assert.Equal(new[] { 5f, 1f }, new[] { Agent.stoppingDistance, Agent.baseOffset });
			Face(12, 180);
			Run(150);
			Assert.Same(TP.transform, Enemy.actualAITarget);
			Assert.InRange(Enemy.transform.position.z, 5, 5.5f);
			Assert.True(Enemy.GetActualWeaponActualBullets() < 30);
			// A hit of the rifle's 10, times 4 when hard.
			Assert.Equal(60, TP.GetLife());
		}
		finally
		{
			GenericSceneConfiguration.DIFFICULTY_MODE = GenericSceneConfiguration.Difficulty.easy;
		}
	}

	[Fact]
	public void ThirdPerson_LayersFollowMovementWeaponAndHitTheSpineThePitchAndDeathLoosensTheRagdoll()
	{
		Start();
		// Twenty frames forward run the lower layer while the upper layer holds the rifle.
		Run(20, "Vertical=1");
		Assert.True(Plays(TP, 0, "RunForwardNormal") && Plays(TP, 1, "RifleArmed"));
		// The sine of the 30 degree pitch is 0.5, the y of the hand's forward.
		Run(15, "Mouse_Y=1");
		Run(10);
		// Looking 30 degrees up bends the spine, and the hand with the weapon, as much.
		Assert.Equal(0.5f, FpsScene.Part(TP, "RightHand").forward.y, 3);
		TP.ReceiveAttack(10, "test");
		Run(1);
		Assert.True(Plays(TP, 1, "ReceiveHit"));
		Run(30);
		// A killing hit switches the animator off and leaves every ragdoll body non-kinematic.
		TP.ReceiveAttack(1000, "test");
		Run(1);
		Assert.False(TP.GetComponentInChildren<Animator>().enabled);
		foreach (Rigidbody r in FpsScene.Part(TP, "ThirdPersonCharacter").GetComponentsInChildren<Rigidbody>()) Assert.False(r.isKinematic);
	}

	[Fact]
	public void Layers_TheLowerOneByTheMoveTheUpperOneByTheWeaponKind()
	{
		Start();
		// Each input is held for 15 frames and plays its lower-layer state, and Jump shows
		// Falling.
		foreach ((string input, string state) in new[] { ("Horizontal=-1", "WalkStrafeLeft"), ("Horizontal=1", "WalkStrafeRight"), ("Vertical=-1", "WalkBackwardNormal"), ("Vertical=0.3", "WalkForwardNormal"), ("Jump", "Falling") })
		{
			Run(15, input);
			Assert.True(Plays(TP, 0, state), state);
		}
		// After one press, with the grenade launcher in hand, the upper layer still plays
		// RifleArmed, and the second press reaches the bazooka's state.
		Press("ChangeWeapon");
		Assert.True(Plays(TP, 1, "RifleArmed"));
		Press("ChangeWeapon");
		Assert.True(Plays(TP, 1, "BazookaArmed"));
	}

	[Fact]
	public void Handler_CSwitchesHeroesAtTheSamePoseAndTheOthersTakeWeaponBulletsAndLife()
	{
		Start();
		Assert.False(FP.gameObject.activeSelf);
		Assert.Same(TP, MainCharacter.Singleton);
		Run(30, "Vertical=1", "Mouse_X=1");
		// C swaps to the first-person hero at the position and yaw of the one left.
		Press("C");
		Assert.True(FP.gameObject.activeSelf && !TP.gameObject.activeSelf);
		Assert.Same(FP, MainCharacter.Singleton);
		Assert.True(Vector3.Distance(TP.transform.position, FP.transform.position) < 0.01f);
		Assert.Equal(TP.transform.eulerAngles.y, FP.transform.eulerAngles.y, 3);
		Press("ChangeWeapon");
		FP.ReceiveAttack(10, "test");
		Run(1);
		// Changes made as FP show on TP: weapon 1, 3 bullets, and life 90 after the hit of 10.
		Assert.Equal(new[] { 1, 3, 90 }, new[] { TP.GetSelectedWeapon(), TP.GetActualWeaponActualBullets(), (int)TP.GetLife() });
		Run(30, "Vertical=1");
		Press("C");
		Assert.True(TP.gameObject.activeSelf && !FP.gameObject.activeSelf);
		Assert.Same(TP, MainCharacter.Singleton);
		Assert.True(Vector3.Distance(FP.transform.position, TP.transform.position) < 0.01f);
	}

	[Fact]
	public void Targets_TheNearestLivingShownOtherSideOrNoneAndThenQuiet()
	{
		Start();
		// At the start the enemy and the partner target each other as the nearest on the other
		// side.
		Assert.Same(Partner.transform, Enemy.actualAITarget);
		Assert.Same(Enemy.transform, Partner.actualAITarget);
		Enemy.transform.position = new Vector3(0, 1, 12);
		Partner.GoToDeadState("test");
		Run(1);
		Assert.Same(TP.transform, Enemy.actualAITarget);
		// Removed, it leaves the others to be found.
		Object.Destroy(Partner.gameObject);
		Run(1);
		Assert.Same(TP.transform, Enemy.actualAITarget);
		// The hidden hero is passed over for the one shown in its place.
		Press("C");
		Assert.Same(FP.transform, Enemy.actualAITarget);
		FP.GoToDeadState("test");
		Run(1);
		// With no living, shown hero left, the target is null, and for 30 frames the agent keeps
		// speed 0 and does not move.
		Assert.Null(Enemy.actualAITarget);
		Vector3 still = Enemy.transform.position;
		Run(30);
		Assert.Equal(new[] { 0f, 0f }, new[] { Agent.speed, Agent.velocity.magnitude });
		Assert.True(Vector3.Distance(still, Enemy.transform.position) < 0.001f);
	}

	[Fact]
	public void Attack_SpeedBandsAndTheirLowerLayerAndNoShotUnlessFacing()
	{
		Start();
		Face(20, 180);
		Run(10);
		// Beyond AIDistanceToDetectUs it stays quiet.
		Assert.Equal(20, Enemy.transform.position.z, 3);
		// Distance picks the band: from 12 it runs at 4, from 8 it walks at 2, and at 5.2, just
		// past the stopping distance of 5, it stands idle.
		foreach ((float d, float speed, string state) in new[] { (12f, 4f, "RunForwardNormal"), (8f, 2f, "WalkForwardNormal"), (5.2f, 0f, "IdleNormal") })
		{
			Face(d, 180);
			Run(10);
			Assert.Equal(speed, Agent.speed);
			Assert.True(Plays(Enemy, 0, state), state);
		}
		// Turned side-on at yaw 90, the enemy keeps all its bullets.
		Face(5.2f, 90);
		int bullets = Enemy.GetActualWeaponActualBullets();
		Run(10);
		Assert.Equal(bullets, Enemy.GetActualWeaponActualBullets());
	}

	[Fact]
	public void Scared_AtLowLifeItRunsAwayFromItsTarget()
	{
		Start();
		Face(8, 180);
		Run(1);
		// At life 25 it runs away at AIRunningSpeed, turned to yaw 0, moving from z 8 to about 10
		// in half a second.
		Enemy.SetLife(25);
		Run(30);
		Assert.Equal(Enemy.AIRunningSpeed, Agent.speed);
		Assert.InRange(Enemy.transform.position.z, 9.9f, 10.1f);
		Assert.Equal(0, Enemy.transform.eulerAngles.y, 1);
	}

	[Fact]
	public void Fall_AnAIsFatalLandingKillsItNotThePlayer()
	{
		Start();
		// Dropped from 50 up, well away from the others, the enemy dies on landing while the hero
		// keeps its full 100.
		Enemy.transform.position = new Vector3(25, 50, 25);
		Run(150);
		Assert.True(Enemy.GetDeadState());
		Assert.False(TP.GetDeadState());
		Assert.Equal(100, TP.GetLife());
	}
}
