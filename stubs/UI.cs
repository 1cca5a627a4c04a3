// Stand-in for the Unity engine's UI components, plainly: they hold what the scripts set; nothing
// is drawn. Not the engine's code.
namespace UnityEngine
{
	public partial class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
	/// <summary>Base of what the UI draws: its color (the alpha fades it).</summary>
	public partial class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public Transform rectTransform { get { return transform; } }
	}

	public partial class Image : Graphic { }

	public partial class RawImage : Graphic { }

	public partial class Text : Graphic
	{
		public string text = "";
	}

	public partial class Slider : MonoBehaviour
	{
		public float value;
	}
}
