using UnityEngine;
using System.Collections.Generic;

namespace RALNEVAN.SpecialInput
{
	/// <summary>
	/// Reads a named button or axis from the engine's Input or from the on-screen buttons, which
	/// press and let go the button named as their object.
	/// </summary>
	public static class RALNEVANCrossPlatformInputManager
	{
		static HashSet<string> heldButtons = new HashSet<string>();
		static Dictionary<string, int> releaseFrames = new Dictionary<string, int>();

		public static void SetButtonDown(string name)
		{
			heldButtons.Add(name);
		}

		/// <summary>
		/// The release is seen by GetButtonUp during the next frame, so every script sees it once,
		/// whatever its order in the frame.
		/// </summary>
		public static void SetButtonUp(string name)
		{
			if (heldButtons.Remove(name))
			{
				releaseFrames[name] = Time.frameCount;
			}
		}

		public static bool GetButton(string name)
		{
			return heldButtons.Contains(name) || Input.GetButton(name);
		}

		public static bool GetButtonUp(string name)
		{
			int frame;
			return (releaseFrames.TryGetValue(name, out frame) && (frame == Time.frameCount - 1)) || Input.GetButtonUp(name);
		}

		public static float GetAxis(string name)
		{
			return Input.GetAxis(name);
		}
	}
}
