/*
 * Static helpers. They search up the transform hierarchy, starting with the given transform
 * itself, for the nearest MainCharacter or GenericEnemyBase, and return null if none is found.
 * They also forward a timed message to the HUD when one exists, and turn the scene's difficulty
 * mode into a numeric multiplier.
 */
using UnityEngine;
using RALNEVAN.Basics;
using RALNEVAN.FPS;
using RALNEVAN.Generic;


namespace RALNEVAN.OneClickWeaponCreator
{
	public class BasicFunctions : RALNEVAN.Basics.BasicFunctions
	{
		public static MainCharacter GetParentMainCharacter(Transform t)
		{	
			for(Transform c=t.transform; c!=null;c=c.parent)
			{
				MainCharacter character=c.gameObject.GetComponent<MainCharacter>();
				if(character)
				{
					return character;		
				}
			}
			return null;
		}
		
		public static GenericEnemyBase GetParentGenericEnemyBase(Transform t)
		{	
			for(Transform c=t.transform; c!=null;c=c.parent)
			{
				GenericEnemyBase enemyBase=c.gameObject.GetComponent<GenericEnemyBase>();
				if(enemyBase)
				{
					return enemyBase;		
				}
			}
			return null;
		}
		
		public static void ShowBasicMessage(string text, float time)
		{
			if (MainHUD.Singleton)
			{
				MainHUD.Singleton.ShowBasicMessage(text,time);
			}
		}
		
		/// <summary>
		/// Returns 1 when there is no SceneConnector singleton. Otherwise it returns 1 for easy, 2
		/// for medium and 4 for hard, and any other mode keeps 1.
		/// </summary>
		public static float GetDifficultyMultiplier()
		{
			float difficultyMult=1;
			
			if(SceneConnector.Singleton)
			{
				switch (GenericSceneConfiguration.DIFFICULTY_MODE)
				{
				
				case GenericSceneConfiguration.Difficulty.easy:
					difficultyMult=1;
				break;
				
				case GenericSceneConfiguration.Difficulty.medium:
					difficultyMult=2;
				break;
				
				case GenericSceneConfiguration.Difficulty.hard:
					difficultyMult=4;	
				break;
				
				}
			}
			
			
			return difficultyMult;
		}
	}
}
