// Stand-in for the engine's camera image effects: components on a camera that are on or off;
// nothing is drawn. Also the PlayerPrefs setter the tests call. Not the engine's code.
namespace UnityStandardAssets.ImageEffects
{
	public partial class DepthOfField : UnityEngine.MonoBehaviour { }
	public partial class EdgeDetection : UnityEngine.MonoBehaviour { }
	public partial class ScreenSpaceAmbientOcclusion : UnityEngine.MonoBehaviour { }
	public partial class SepiaTone : UnityEngine.MonoBehaviour { }
	public partial class BloomOptimized : UnityEngine.MonoBehaviour { }
	public partial class NoiseAndGrain : UnityEngine.MonoBehaviour { }
	public partial class Grayscale : UnityEngine.MonoBehaviour { }
	public partial class Blur : UnityEngine.MonoBehaviour { }
}

namespace UnityEngine
{
	public static partial class PlayerPrefs
	{
		public static void SetInt(string key, int value) { Values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
	}
}
