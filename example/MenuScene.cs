// The `menu` scene (build index 1): a camera and the menu's 3D buttons (Button3D): Easy, Medium and
// Hard set the difficulty, Play goes to the `fps` level (index 2) through the SceneConnector.
using System;
using UnityEngine;
using RALNEVAN.Generic;
using RALNEVAN.OneClickWeaponCreator;
using RALNEVAN.SpecialInput;

public class MenuScene : ExampleScene
{
	public override string Name { get { return "menu"; } }
	public override int BuildIndex { get { return 1; } }

	public override void Build()
	{
		new GameObject("MenuCamera", typeof(Camera)).tag = "MainCamera";
		Choice("Play", new Vector3(0, 0, 5));
		Choice("Easy", new Vector3(-2, -1.5f, 5));
		Choice("Medium", new Vector3(0, -1.5f, 5));
		Choice("Hard", new Vector3(2, -1.5f, 5));
	}

	static void Choice(string name, Vector3 position)
	{
		new GameObject(name, typeof(BoxCollider), typeof(Button3D), typeof(MenuChoice)).transform.position = position;
	}

	public override string Report()
	{
		return "menu difficulty=" + GenericSceneConfiguration.DIFFICULTY_MODE + " Play=" + LowpolyScene.F(GameObject.Find("Play").GetComponent<Button3D>().fading) + LoaderScene.Connector();
	}

	/// <summary>Plays the part of the menu's own script, which this code does not hold: the button
	/// of its name sets the difficulty, or Play goes to the level.</summary>
	public class MenuChoice : MonoBehaviour
	{
		void Update()
		{
			if (!RALNEVANCrossPlatformInputManager.GetButtonUp(name)) return;
			if (name != "Play") GenericSceneConfiguration.DIFFICULTY_MODE = (GenericSceneConfiguration.Difficulty)Enum.Parse(typeof(GenericSceneConfiguration.Difficulty), name.ToLower());
			else if (SceneConnector.Singleton) SceneConnector.Singleton.GoToLevelByIndex(2);
		}
	}
}
