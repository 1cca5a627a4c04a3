using UnityEngine;

namespace RALNEVAN.OneClickWeaponCreator
{
	/// <summary>
	/// Shared version string, tool paths and saved file limits.
	/// </summary>
	public class BasicDefines : RALNEVAN.Basics.BasicDefines {
		
		public static string VERSION="1.1.7.0";//Used to show the actual version in project on the editor top bar and to inform if a newer one is available!
		
		public static string MAIN_PATH="Assets/RALNEVAN/[SYSTEMS] OneClickWeaponCreator/";
		
		//Add here all required paths for regular use of the tool
		public static string EDITOR_BUTTONS_PATH=MAIN_PATH+"Media/Basic/Textures/Editor/";
		public static string EDITOR_WEAPONS_OPTIONS_BUTTONS_PATH=MAIN_PATH+"Media/Basic/Textures/Editor/Weapons/";
		
		public static string EDITOR_WEAPONS_OPTIONS_PREFABS_PATH=MAIN_PATH+"Media/Prefabs/Editor/Weapons/";
		
		/// <summary>
		/// Valid range is 1 to 100; other values are ignored.
		/// </summary>
		public static int MAX_SAVED_STAGES=100;//The maximum number of last saved stages files to be shown in RALNEVANMenuController (has to min 1 and max 100, all other values are ignored)
		
		/// <summary>
		/// Same 1 to 100 range as the saved stages limit.
		/// </summary>
		public static int MAX_SAVED_WEAPONS=100;//The maximum number of last saved weapons files to be shown in RALNEVANMenuController (has to min 1 and max 100, all other values are ignored)
	}
}
