using UnityEngine;
using RALNEVAN.Characters.FirstPerson;

namespace RALNEVAN.OneClickWeaponCreator
{
	/// <summary>
	/// The player's settings, kept in PlayerPrefs: loaded once per run, saved when they change, so
	/// the next start loads them.
	/// </summary>
	public class ConfigSaver
	{
		public class Parameters
		{
			public float actualXSensitibity;
			public float actualYSensitibity;
		}

		public static ConfigSaver Singleton = null;
		public Parameters parameters = new Parameters();

		/// <summary>
		/// Loads the saved settings the first time; one never saved takes the controller's value.
		/// </summary>
		public static void LoadIfNotExists()
		{
			if (Singleton == null)
			{
				Singleton = new ConfigSaver();
				Singleton.parameters.actualXSensitibity = PlayerPrefs.GetFloat("actualXSensitibity", RALNEVANFirstPersonController.XSENSITIBITY);
				Singleton.parameters.actualYSensitibity = PlayerPrefs.GetFloat("actualYSensitibity", RALNEVANFirstPersonController.YSENSITIBITY);
			}
		}

		public void SaveConfig()
		{
			PlayerPrefs.SetFloat("actualXSensitibity", parameters.actualXSensitibity);
			PlayerPrefs.SetFloat("actualYSensitibity", parameters.actualYSensitibity);
			PlayerPrefs.Save();
		}
	}
}
