// Stand-in for the Unity engine's Animator, plainly: each layer plays one named state; every
// state's clip is a blank placeholder of one second that holds the skeleton at its rest pose, so
// only the state's name and time move on. Not the engine's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial struct AnimatorStateInfo
	{
		internal string name;
		/// <summary>Loops done, with the fraction of the current one.</summary>
		public float normalizedTime;
		public bool IsName(string n) { return name == n; }
	}

	public partial class Animator : Behaviour
	{
		const float CLIP_LENGTH = 1;

		public bool applyRootMotion = true;
		public float speed = 1;
		public AnimatorCullingMode cullingMode;

		class Layer
		{
			public string state, next;
			public float time, nextTime, fadeLeft;
		}

		Dictionary<int, Layer> layers = new Dictionary<int, Layer>();
		Dictionary<Transform, Quaternion> restPose;

		Layer L(int layer)
		{
			if (!layers.ContainsKey(layer)) layers[layer] = new Layer();
			return layers[layer];
		}

		/// <summary>From the start, unless the state already plays on the layer: then it goes on.
		/// A fade under way is dropped.</summary>
		public void Play(string stateName, int layer)
		{
			Layer l = L(layer);
			l.next = null;
			if (l.state == stateName) return;
			l.state = stateName;
			l.time = 0;
		}

		/// <summary>Fades to the state over transitionDuration of the present clip, the new state
		/// starting at normalizedTime; the present state stays current until the fade ends.</summary>
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime)
		{
			Layer l = L(layer);
			l.next = stateName;
			l.nextTime = normalizedTime * CLIP_LENGTH;
			l.fadeLeft = transitionDuration * CLIP_LENGTH;
		}

		public bool IsInTransition(int layer) { return L(layer).next != null; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			Layer l = L(layer);
			return new AnimatorStateInfo { name = l.state, normalizedTime = l.time / CLIP_LENGTH };
		}

		// The engine evaluates animators after the scripts' Update and before their LateUpdate; the
		// stand-in does it in its own Update, which a disabled Animator does not get: it stops.
		void Update()
		{
			float dt = Time.deltaTime * speed;
			foreach (Layer l in layers.Values)
			{
				l.time += dt;
				if (l.next == null) continue;
				l.nextTime += dt;
				l.fadeLeft -= dt;
				if (l.fadeLeft > 0) continue;
				l.state = l.next;
				l.time = l.nextTime;
				l.next = null;
			}
			// The rest pose is what the bones under it held at the first evaluation.
			if (restPose == null)
			{
				restPose = new Dictionary<Transform, Quaternion>();
				foreach (Transform t in GetComponentsInChildren<Transform>()) if (t != transform) restPose[t] = t.localRotation;
			}
			foreach (KeyValuePair<Transform, Quaternion> p in restPose) if (p.Key) p.Key.localRotation = p.Value;
		}
	}
}
