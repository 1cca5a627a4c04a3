// Stand-in for the Unity engine's 3D text, as far as the traffic scripts call it: it holds its
// text; nothing is drawn. Not the engine's code.
namespace UnityEngine
{
	public partial class TextMesh : Component
	{
		public string text = "";
	}
}
