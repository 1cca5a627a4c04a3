// Stand-in for the ads plug-in the scripts call: it shows no ad and says so in the log. Not the
// plug-in's code.
public partial class RevMobAds : UnityEngine.MonoBehaviour
{
	public void AdmobFullScreen() { UnityEngine.Debug.Log("Ads stand-in: no full-screen ad is shown"); }
}

// MainCharacter names this namespace but calls nothing in it; a namespace is seen from another
// assembly only through a type.
namespace GoogleMobileAds.Api { internal class Namespace { } }
