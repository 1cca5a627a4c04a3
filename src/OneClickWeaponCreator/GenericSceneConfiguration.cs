using UnityEngine;

namespace RALNEVAN.OneClickWeaponCreator
{
	/// <summary>
	/// The scene's settings: pause and difficulty for every script, night lighting and the camera
	/// filters PostProcessHandler turns on. It lives in this namespace, the only one SceneConnector,
	/// MainHUD and PostProcessHandler all see.
	/// </summary>
	public class GenericSceneConfiguration : MonoBehaviour
	{
		public enum Difficulty
		{
			easy,
			medium,
			hard
		}

		public static GenericSceneConfiguration Singleton = null;
		public static bool PAUSE_MODE = false;
		public static Difficulty DIFFICULTY_MODE = Difficulty.easy;

		public bool NightScene;//The hero starts with its spotlight on

		public bool DOFEnabled;
		public bool EdgeDetect;
		public bool SSAO;
		public bool SepiaTone;
		public bool FastBloom;
		public bool NoiseAndGrain;
		public bool GrayScale;

		void Awake()
		{
			Singleton = this;
		}
	}
}
