/*
 * Loads the registered loader, menu and fps scenes and checks the weapon pack's HUD, pause menu,
 * on-screen buttons, scene changes and hit effects. Start resets the world, clears the static
 * pause flag, sets easy difficulty, loads the scene and runs two frames so its scripts have
 * started. Dispose clears the pause flag again so it does not carry into the next test. The
 * helpers find HUD parts by name under MainHUD.Singleton, read a Fadeable's fading and fetch a
 * filter from the main camera.
 */
using System.Linq;
using RALNEVAN.Characters.FirstPerson;
using RALNEVAN.Generic;
using RALNEVAN.OneClickWeaponCreator;
using RALNEVAN.SpecialInput;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

// The HUD, menus, buttons, scene loading and hit effects of the weapon pack, as the `loader`,
// `menu` and `fps` scenes join them.
public class HudTests : System.IDisposable
{
	const string RemoveAds = "RemoveAds Spider Hero Real Gangsters Crime 3D";

	static void Start(string scene)
	{
		Host.Reset();
		GenericSceneConfiguration.PAUSE_MODE = false;
		GenericSceneConfiguration.DIFFICULTY_MODE = GenericSceneConfiguration.Difficulty.easy;
		ExampleScene.RegisterAll();
		Host.Load(scene);
		Run(2);
	}

	public void Dispose() { GenericSceneConfiguration.PAUSE_MODE = false; }

	/// <summary>n frames holding what a line of the example's input names.</summary>
	static void Run(int n, string words = "") { BasicsTests.Run(n, words.Split(' ', System.StringSplitOptions.RemoveEmptyEntries)); }

	static GameObject Hud(string name) { return BasicFunctions.GetTransformInChildsByName(MainHUD.Singleton.transform, name).gameObject; }
	static Text Text(string name) { return Hud(name).GetComponent<Text>(); }
	static float Fade(string name) { return Hud(name).GetComponent<Fadeable>().fading; }
	static Behaviour Filter<T>() { return Camera.main.GetComponent<T>() as Behaviour; }
	static bool Asked() { return Debug.Messages.RemoveAll(m => m == "Ads stand-in: no full-screen ad is shown") > 0; }

	[Fact]
	public void Hud_FollowsTheHeroShowsMessagesAndMissionsAndReloadsAfterDeath()
	{
		Start("fps");
		MainCharacter hero = MainCharacter.Singleton;
		// A hit of 30 from full life shows 70, the clip stays at 30/30, and the red stroke fades
		// in.
		hero.ReceiveAttack(30, "");
		Run(1);
		Assert.Equal("70", Text("LifeText").text);
		Assert.Equal("30/30", Text("BulletText").text);
		Assert.True(Fade("StrokeBG") > 0.9f);
		// Adding 50 to 70 shows 100, not 120, and posts LIFE RESTORED!. The mission text given 0.5
		// is still opaque after 20 frames and hidden once 60 have passed.
		hero.AddLife(50);
		MainHUD.Singleton.ShowMissionDescriptionText("GO", 0.5f);
		MainHUD.Singleton.SetScoreText("SCORE 1");
		Run(20);
		Assert.Equal("100", Text("LifeText").text);
		Assert.Equal("LIFE RESTORED!", Text("BasicMessage").text);
		Assert.Equal(1, Text("MissionDescriptionText").color.a);
		Assert.Equal("SCORE 1", Text("ScoreText").text);
		Run(40);
		Assert.False(Hud("MissionDescriptionText").activeSelf);

		// Aiming hides the crosshair. Q turns bullet time on, and its indicator fades by the power
		// as a fraction of 100. The second Q turns it off again.
		Run(1, "Aim");
		Run(2);
		Assert.False(Hud("MainCrosshair").activeSelf);
		Run(1, "Q");
		Run(30);
		Assert.Equal(hero.GetBulletTimePower() / 100, Fade("BulletTimeIdentifier"), 2);
		Run(1, "Q");

		// A hit of 1000 kills the hero, but the same hero stays for 240 frames, and within 60 more
		// a new, living hero replaces it.
		hero.ReceiveAttack(1000, "");
		Run(60);
		Assert.Equal(1, Fade("StrokeBG"));
		Run(180);
		Assert.Same(hero, MainCharacter.Singleton);
		Run(60);
		Assert.NotSame(hero, MainCharacter.Singleton);
		Assert.False(MainCharacter.Singleton.GetDeadState());
	}

	[Fact]
	public void Escape_PausesWithBlurAndAdResumesOnReturnAndLeavesOrReloads()
	{
		Start("fps");
		Run(1, "Escape");
		Run(1);
		Assert.True(GenericSceneConfiguration.PAUSE_MODE && Asked());
		Assert.Equal(0, Time.timeScale);
		Assert.True(Hud("OptionsMenu").activeSelf && Filter<Blur>().enabled);
		Run(1, "Return");
		Run(1);
		Assert.False(GenericSceneConfiguration.PAUSE_MODE || Hud("OptionsMenu").activeSelf || Filter<Blur>().enabled);
		Assert.Equal(1, Time.timeScale);

		// A second Escape while paused finds no SceneConnector in this scene, so it logs the note
		// and ends the pause.
		Run(1, "Escape");
		Run(1);
		Run(1, "Escape");
		Assert.False(GenericSceneConfiguration.PAUSE_MODE);
		Assert.Contains("NOTE: There is no SceneConnector", Debug.Messages);

		MainCharacter hero = MainCharacter.Singleton;
		// With RemoveAds at 1, R reloads the scene, which gives a new hero, without asking for an
		// ad. The Asked call just before clears older lines.
		PlayerPrefs.SetInt(RemoveAds, 1);
		Asked();
		Run(1, "R");
		PlayerPrefs.SetInt(RemoveAds, 0);
		Assert.False(Asked());
		Assert.NotSame(hero, MainCharacter.Singleton);
	}

	[Fact]
	public void Sliders_StartAtTheSavedSensitivityAndSaveOnlyWhenMoved()
	{
		Start("fps");
		Slider x = Hud("XSensitibitySlider").GetComponent<Slider>();
		Assert.Equal(RALNEVANFirstPersonController.XSENSITIBITY, x.value);
		// A value different from the current one makes the move a real change that must be saved.
		float moved = x.value == 3 ? 4 : 3;
		x.value = moved;
		Run(1);
		Assert.Equal(moved, RALNEVANFirstPersonController.XSENSITIBITY);
		Assert.Equal(moved, PlayerPrefs.GetFloat("actualXSensitibity"));

		// No change, no save: a value put in the store stays.
		PlayerPrefs.SetFloat("actualXSensitibity", 9);
		Run(2);
		Assert.Equal(9, PlayerPrefs.GetFloat("actualXSensitibity"));
		PlayerPrefs.SetFloat("actualXSensitibity", moved);

		// Clearing the saver and changing the static lets the reloaded scene read the store again,
		// so both the slider and the static come back to the stored value, not to 2.
		ConfigSaver.Singleton = null;
		RALNEVANFirstPersonController.XSENSITIBITY = 2;
		Start("fps");
		Assert.Equal(moved, Hud("XSensitibitySlider").GetComponent<Slider>().value);
		Assert.Equal(moved, RALNEVANFirstPersonController.XSENSITIBITY);
	}

	[Fact]
	public void OnScreenButtons_PressedByMouseTouchOrRayAnswerForTheirName()
	{
		Start("fps");
		// The buttons take no presses until they have faded in, so 20 frames pass first.
		Run(20);
		// A press held at 1088,108 fires. A touch at 1152,648 lands in the Pause button, whose
		// rectangle is worked out in the next test.
		Run(30, "Mouse0 mouse=1088,108");
		Assert.True(MainCharacter.Singleton.GetActualWeaponActualBullets() < 30);
		Run(20);
		Run(3, "touch=1152,648");
		Run(20);
		Assert.True(GenericSceneConfiguration.PAUSE_MODE);
		// While paused, a click beside the faded-in menu leaves Continue working.
		Run(10);
		Run(2, "Mouse0 mouse=100,100");
		Run(20);
		// The held click at 640,432 presses Continue.
		Run(20, "Mouse0 mouse=640,432");
		Run(20);
		Assert.False(GenericSceneConfiguration.PAUSE_MODE);

		Start("menu");
		Run(20);
		// A mouse press and then a move on the same point hold Hard, not Play, and 15 frames later
		// the difficulty is hard.
		Run(1, "Mouse0 mouse=889,173");
		Run(1, "mouse=889,173");
		Assert.True(RALNEVANCrossPlatformInputManager.GetButton("Hard"));
		Assert.False(RALNEVANCrossPlatformInputManager.GetButton("Play"));
		Run(15);
		Assert.Equal(GenericSceneConfiguration.Difficulty.hard, GenericSceneConfiguration.DIFFICULTY_MODE);
	}

	[Fact]
	public void Button2D_TakesPressesInsideItsRectangleOnceFadedIn()
	{
		Start("fps");
		Button2D pause = Hud("Pause").GetComponent<Button2D>();
		// Presses made before the button has faded in are ignored, even inside its rectangle.
		Run(3, "Mouse0 mouse=1152,648");
		Assert.False(RALNEVANCrossPlatformInputManager.GetButton("Pause"));
		Run(20);
		// Pause spans 0.8..1.0 of the width and 0.85..0.95 of the height: 1024..1280, 612..684.
		foreach (string outside in new[] { "1020,648", "1152,608", "1152,690" })
		{
			Run(1, "Mouse0 mouse=" + outside);
			Run(20);
			Assert.False(RALNEVANCrossPlatformInputManager.GetButton("Pause"));
		}
		// 1026,614 lies just inside the left and bottom edges, and the button reads as held in the
		// same frame.
		Run(1, "Mouse0 mouse=1026,614");
		Assert.True(RALNEVANCrossPlatformInputManager.GetButton("Pause"));
		Run(20);
		Assert.True(GenericSceneConfiguration.PAUSE_MODE);
	}

	[Fact]
	public void SceneConnector_FadesEachLoadAndOutlivesIt()
	{
		// The loading background fades in over 20 frames while loader is still active. The menu is
		// active after 12 more frames, and the background is hidden after 40 more.
		Start("loader");
		SceneConnector connector = SceneConnector.Singleton;
		Fadeable bg = BasicFunctions.GetTransformInChildsByName(connector.transform, "LoadingBG").GetComponent<Fadeable>();
		Assert.False(GameObject.Find("SceneConnectorCamera"));
		Run(20);
		Assert.True(bg.fading > 0.6f && SceneManager.GetActiveScene().name == "loader");
		Run(12);
		Assert.Equal("menu", SceneManager.GetActiveScene().name);
		Run(40);
		Assert.False(bg.gameObject.activeSelf);

		// Index 2 loads fps, and the connector outlives each load, so the same instance stays the
		// Singleton.
		connector.GoToLevelByIndex(2);
		Run(40);
		Assert.Equal("fps", SceneManager.GetActiveScene().name);
		Assert.Same(connector, SceneConnector.Singleton);
		MainCharacter hero = MainCharacter.Singleton;
		// Without RemoveAds, R reloads fps with a new hero and asks for an ad.
		Run(1, "R");
		Assert.True(Asked());
		Run(40);
		Assert.NotSame(hero, MainCharacter.Singleton);
		Assert.Equal("fps", SceneManager.GetActiveScene().name);
		// GoToMenu clears the pause flag set here as well as loading the menu.
		GenericSceneConfiguration.PAUSE_MODE = true;
		connector.GoToMenu();
		Run(40);
		Assert.Equal("menu", SceneManager.GetActiveScene().name);
		Assert.False(GenericSceneConfiguration.PAUSE_MODE);
		Assert.True(connector && bg);
	}

	[Fact]
	public void PostProcessHandler_SetsFiltersOnceFromTheConfigurationAndBlursOnPause()
	{
		Start("fps");
		// With the fps scene's configuration only Grayscale starts on. Setting SepiaTone later
		// does not turn it on, while the pause flag still turns Blur on.
		Assert.True(Filter<Grayscale>().enabled);
		Assert.False(Filter<DepthOfField>().enabled || Filter<SepiaTone>().enabled || Filter<BloomOptimized>().enabled || Filter<Blur>().enabled);
		GenericSceneConfiguration.Singleton.SepiaTone = true;
		GenericSceneConfiguration.PAUSE_MODE = true;
		Run(1);
		Assert.True(Filter<Blur>().enabled);
		Assert.False(Filter<SepiaTone>().enabled);
	}

	[Fact]
	public void HitEffects_DecalsWrapParticlesBySurfaceLuresByInfluenceCartoonPulses()
	{
		Start("fps");
		Collider wall = GameObject.Find("Wall").GetComponent<Collider>();
		// Twenty-one marks leave 20 on the wall: the 21st, at x = 20, takes the place of the
		// first, at x = 0.
		for (int i = 0; i <= 20; i++) DecalHandler.Singleton.AddDecal(new RaycastHit { collider = wall, point = new Vector3(i, 2, 14.5f), normal = Vector3.back });
		Transform[] marks = wall.transform.Cast<Transform>().ToArray();
		Assert.Equal(20, marks.Length);
		Assert.Contains(marks, m => m.position.x == 20);
		Assert.DoesNotContain(marks, m => m.position.x == 0);
		// A mark gone with its object is made anew when its slot comes round.
		GameObject crate = GameObject.CreatePrimitive(PrimitiveType.Cube);
		DecalHandler.Singleton.AddDecal(new RaycastHit { collider = crate.GetComponent<Collider>(), normal = Vector3.up });
		Object.DestroyImmediate(crate);
		for (int i = 0; i < 20; i++) DecalHandler.Singleton.AddDecal(new RaycastHit { collider = wall, point = new Vector3(i, 2, 14.5f), normal = Vector3.back });
		// Counting with m => m skips destroyed objects, so the 20 include the mark made anew in
		// the crate's slot.
		Assert.Equal(20, wall.transform.Cast<Transform>().Count(m => m));

		foreach (string name in new[] { "Wall", "Ground", "Dummy" })
			ParticleHandler.Singleton.AddParticle(new RaycastHit { collider = GameObject.Find(name).transform.GetComponentInChildren<Collider>(), normal = Vector3.up });
		Transform particles = GameObject.Find("_PARTICLES").transform;
		Assert.Equal(new[] { "Spark(Clone)", "Blood(Clone)" }, particles.Cast<Transform>().Select(t => t.name));
		Run(31);
		Assert.Equal(0, particles.childCount);

		Vector3 lure = GameObject.Find("Lure").transform.position;
		// A decoy is found 9.9 away but not 10 away, and a disabled one is not found even at its
		// own spot, giving TOO_FAR_POSITION.
		Assert.Equal(lure, DecoyHandler.Singleton.GetNearDecoyPosition(lure + new Vector3(9.9f, 0, 0)));
		Assert.Equal(BasicDefines.TOO_FAR_POSITION, DecoyHandler.Singleton.GetNearDecoyPosition(lure + new Vector3(10, 0, 0)));
		GameObject.Find("Lure").GetComponent<GenericDecoy>().enabled = false;
		Assert.Equal(BasicDefines.TOO_FAR_POSITION, DecoyHandler.Singleton.GetNearDecoyPosition(lure));

		CartoonImage2D icon = Hud("ScoreIcon").GetComponent<CartoonImage2D>();
		// SetFading sets the image's alpha. The restarted scale animation dips under 0.7, rises
		// past 1.4 and settles back at 1 within 40 frames.
		icon.SetFading(0.4f);
		icon.RestartScaleAnimation();
		float least = 9, most = 0;
		for (int i = 0; i < 40; i++)
		{
			Run(1);
			least = System.Math.Min(least, icon.transform.localScale.x);
			most = System.Math.Max(most, icon.transform.localScale.x);
		}
		Assert.Equal(0.4f, icon.GetImageComponent().color.a);
		Assert.True(least < 0.7f && most > 1.4f);
		Assert.Equal(1, icon.transform.localScale.x, 3);
	}

	[Fact]
	public void BasicFunctions_FindTheirCharacterAboveAndMultiplyByDifficultyWithAConnector()
	{
		Start("fps");
		MainCharacter hero = MainCharacter.Singleton;
		Transform part = hero.GetCharacterRigidBodyObject().transform;
		// The hero is found from its rigidbody part and from itself, while
		// GetParentGenericEnemyBase finds nothing until one is added to the hero.
		Assert.Same(hero, BasicFunctions.GetParentMainCharacter(part));
		Assert.Same(hero, BasicFunctions.GetParentMainCharacter(hero.transform));
		Assert.Null(BasicFunctions.GetParentGenericEnemyBase(part));
		hero.gameObject.AddComponent<RALNEVAN.FPS.GenericEnemyBase>();
		Assert.NotNull(BasicFunctions.GetParentGenericEnemyBase(part));
		// In fps, with no connector, hard still gives 1. Under loader, where the connector exists,
		// easy gives 1, medium 2 and hard 4.
		GenericSceneConfiguration.DIFFICULTY_MODE = GenericSceneConfiguration.Difficulty.hard;
		Assert.Equal(1, BasicFunctions.GetDifficultyMultiplier());

		Start("loader");
		Assert.Equal(1, BasicFunctions.GetDifficultyMultiplier());
		GenericSceneConfiguration.DIFFICULTY_MODE = GenericSceneConfiguration.Difficulty.medium;
		Assert.Equal(2, BasicFunctions.GetDifficultyMultiplier());
		GenericSceneConfiguration.DIFFICULTY_MODE = GenericSceneConfiguration.Difficulty.hard;
		Assert.Equal(4, BasicFunctions.GetDifficultyMultiplier());
	}

	[Fact]
	public void Messages_BlinkOnTheHalfSecondForTheirTime()
	{
		Start("fps");
		// Over 75 frames the message given 1 is lit for 28 to 31 frames in two or three runs, and
		// it is dark from frame 61 on.
		MainHUD.Singleton.ShowSecondaryMessage("HI", 1);
		string seen = "";
		for (int i = 0; i < 75; i++)
		{
			Run(1);
			seen += Text("SecondaryMessage").enabled ? "#" : ".";
		}
		Assert.InRange(seen.Count(c => c == '#'), 28, 31);
		Assert.InRange(seen.Split('.', System.StringSplitOptions.RemoveEmptyEntries).Length, 2, 3);
		Assert.DoesNotContain("#", seen.Substring(61));
	}
}
