// A level's HUD prefab of the weapon pack, built in code: every part MainHUD finds by name (texts,
// faded backgrounds, crosshair, bullet-time mark, mission and score parts, the options menu with its
// sliders and buttons), the on-screen buttons named after the input buttons, the ads object and
// PostProcessHandler; the image filters on the hero's camera. What this adds to the level: the hero
// reloads the level after death, the level asks for Grayscale, its ground is a ground surface (no
// particles), a lure with DecoyHandler. Report() prints what the screen shows.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using RALNEVAN.Characters.FirstPerson;
using RALNEVAN.Generic;
using RALNEVAN.OneClickWeaponCreator;
using RALNEVAN.SpecialInput;

public static class HudPrefab
{
	static readonly Type[] filters = { typeof(DepthOfField), typeof(EdgeDetection), typeof(ScreenSpaceAmbientOcclusion), typeof(SepiaTone), typeof(BloomOptimized), typeof(NoiseAndGrain), typeof(Grayscale), typeof(Blur) };
	static Camera camera;
	static MainCharacter hero;

	public static MainHUD Build(MainCharacter levelHero)
	{
		hero = levelHero;
		hero.autoReloadSceneOnDead = true;
		camera = hero.GetComponentInChildren<Camera>();
		foreach (Type f in filters) camera.gameObject.AddComponent(f);
		GameObject.Find("SceneConfiguration").GetComponent<GenericSceneConfiguration>().GrayScale = true;
		GameObject.Find("Ground").AddComponent<DecalAndParticleType>().particleType = DecalAndParticleType.ParticleType.ground;
		new GameObject("DecoyHandler", typeof(DecoyHandler));
		new GameObject("Lure", typeof(GenericDecoy)).transform.position = new Vector3(-8, 0, 8);

		Transform hud = new GameObject("MainHUD", typeof(Canvas)).transform;
		Child(hud, "MainCrosshair", typeof(Image), typeof(GenericCrosshair));
		foreach (string bg in new[] { "StrokeBG", "WaveBG", "BlackBG", "BulletTimeIdentifier" })
			Child(hud, bg, typeof(Image), typeof(Fadeable));
		foreach (string text in new[] { "LifeText", "BulletText", "BasicMessage", "SecondaryMessage" })
			Child(hud, text, typeof(Text));
		Transform missions = Child(hud, "MissionsContainer");
		foreach (string text in new[] { "MissionDescriptionText", "MissionMinimalInformationText", "MisisionSpecificInformationText" })
			Child(missions, text, typeof(Text), typeof(NormalMaterial));
		Child(missions, "MissionDescriptionBG", typeof(RawImage), typeof(NormalMaterial));
		Child(missions, "MissionStartingButton", typeof(Image), typeof(NormalMaterial));
		Transform scores = Child(hud, "ScoresContainer");
		Child(scores, "ScoreText", typeof(Text));
		Child(scores, "ScoreIcon", typeof(Image), typeof(CartoonImage2D)).GetComponent<CartoonImage2D>().scaleAnimation = true;

		Transform menu = Child(hud, "OptionsMenu", typeof(Canvas));
		Child(menu, "XSensitibitySlider", typeof(Slider), typeof(SliderDrag));
		Child(menu, "YSensitibitySlider", typeof(Slider), typeof(SliderDrag));
		Button(menu, "ContinueToGame", 0.5f, 0.6f);
		Button(menu, "ReloadScene", 0.5f, 0.45f);
		Button(menu, "BackToMenu", 0.5f, 0.3f);
		Transform buttons = Child(hud, "PlayerButtons");
		Button(buttons, "Pause", 0.9f, 0.9f);
		Button(buttons, "Action", 0.85f, 0.15f);
		Button(buttons, "Aim", 0.6f, 0.15f);
		Button(buttons, "ChangeWeapon", 0.85f, 0.4f);
		Button(buttons, "BulletTime", 0.1f, 0.9f);
		Button(buttons, "SpotLight", 0.35f, 0.9f);
		Child(hud, "CarButtons");
		Child(hud, "AirButtons");
		Child(hud, "RevMob", typeof(RevMobAds));
		Child(hud, "PostProcessHandler", typeof(PostProcessHandler), typeof(LevelScript));
		return hud.gameObject.AddComponent<MainHUD>();
	}

	static Transform Child(Transform parent, string name, params Type[] components) { return FpsScene.Child(parent, name, components).transform; }

	/// <summary>An on-screen button a fifth of the screen wide and a tenth high, centred at x, y
	/// (fractions of the screen).</summary>
	static void Button(Transform parent, string name, float x, float y)
	{
		Transform b = Child(parent, name, typeof(Image), typeof(Button2D));
		b.localPosition = new Vector3(x, y, 0);
		b.localScale = new Vector3(0.2f, 0.1f, 1);
	}

	/// <summary>The host drags a slider: the axis of its name, while not 0, sets its value.</summary>
	public class SliderDrag : MonoBehaviour
	{
		void Update()
		{
			if (Input.GetAxis(name) != 0) GetComponent<Slider>().value = Input.GetAxis(name);
		}
	}

	/// <summary>Plays the part of the level's own script, which this code does not hold: the input
	/// button Mission shows a mission, scores a point and pulses the score icon.</summary>
	public class LevelScript : MonoBehaviour
	{
		int score;

		void Update()
		{
			if (!RALNEVANCrossPlatformInputManager.GetButtonUp("Mission")) return;
			MainHUD.Singleton.ShowMissionDescriptionText("SHOOT THE DUMMY", 1);
			MainHUD.Singleton.ShowMissionMinimalInformationText("DUMMY " + FpsScene.Dummy.GetLife(), 2);
			MainHUD.Singleton.ShowMisisionSpecificInformationText("GO!", 0.5f);
			MainHUD.Singleton.SetScoreText("SCORE " + ++score);
			Find("ScoreIcon").GetComponent<CartoonImage2D>().RestartScaleAnimation();
		}
	}

	static Transform Find(string name) { return RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(MainHUD.Singleton.transform, name); }

	/// <summary>A HUD part's text when it is lit, with its alpha when faded.</summary>
	static string Lit(string name)
	{
		Text t = Find(name).GetComponent<Text>();
		if (!t.isActiveAndEnabled || t.text == "") return "";
		return " " + name.Replace("Text", "").Replace("Message", "") + "=\"" + t.text + "\"" + (t.color.a < 1 ? "@" + F(t.color.a) : "");
	}

	public static string Report()
	{
		Vector3 lure = DecoyHandler.Singleton ? DecoyHandler.Singleton.GetNearDecoyPosition(hero.transform.position) : BasicDefines.TOO_FAR_POSITION;
		Transform icon = Find("ScoreIcon");
		return " | HUD" + Lit("BasicMessage") + Lit("SecondaryMessage") + Lit("MissionDescriptionText") + Lit("MissionMinimalInformationText") +
			Lit("MisisionSpecificInformationText") + Lit("ScoreText") + " icon=" + F(icon.localScale.x) + "@" + F(icon.GetComponent<Image>().color.a) +
			(Find("MainCrosshair").gameObject.activeSelf ? " crosshair" : "") + " stroke=" + F(Find("StrokeBG").GetComponent<Fadeable>().fading) + (GenericSceneConfiguration.PAUSE_MODE ? " PAUSED" : "") +
			(Find("OptionsMenu").gameObject.activeSelf ? " OPTIONS" : "") + " sens=" + F(RALNEVANFirstPersonController.XSENSITIBITY) + "/" + F(RALNEVANFirstPersonController.YSENSITIBITY) +
			" filters=" + string.Join(",", filters.Where(f => ((Behaviour)camera.GetComponent(f)).enabled).Select(f => f.Name)) +
			" diff=x" + BasicFunctions.GetDifficultyMultiplier() + " lure=" + (lure == BasicDefines.TOO_FAR_POSITION ? "none" : F(lure)) + LoaderScene.Connector();
	}

	static string F(float v) { return LowpolyScene.F(v); }
	static string F(Vector3 v) { return LowpolyScene.F(v); }
}
