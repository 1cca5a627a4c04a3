using UnityEngine;
using System.Collections.Generic;

namespace RALNEVAN.Basics
{
	/// <summary>
	/// Basic functions used by every pack
	/// </summary>
	public class BasicFunctions : MonoBehaviour
	{
		/// <summary>
		/// Searches the whole hierarchy under t, depth first; null when no object has that name.
		/// </summary>
		public static Transform GetTransformInChildsByName(Transform t, string name)
		{
			foreach(Transform child in t)
			{
				if(child.name==name)
				{
					return child;
				}
				Transform found=GetTransformInChildsByName(child,name);
				if(found)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// Every object inside src, itself included, that holds a BoxCollider goes to layer 2
		/// (Ignore Raycast).
		/// </summary>
		public static void SetIgnoreRaycastLayerForAllChildBoxCollidersInside(Transform src)
		{
			if(src.GetComponent<BoxCollider>())
			{
				src.gameObject.layer=2;
			}
			foreach(Transform child in src)
			{
				SetIgnoreRaycastLayerForAllChildBoxCollidersInside(child);
			}
		}

		/// <summary>
		/// Signed angle in degrees from a to b around the up axis: positive turning right.
		/// </summary>
		public static float GetAngleBetweenTwoVector(Vector3 a, Vector3 b)
		{
			float angle=Vector3.Angle(a,b);
			if(Vector3.Dot(Vector3.up,Vector3.Cross(a,b))<0)
			{
				angle=-angle;
			}
			return angle;
		}

		public static void DisableCastShadowsForAllInside(Transform src)
		{
			foreach(Renderer r in src.GetComponentsInChildren<Renderer>())
			{
				r.shadowCastingMode=UnityEngine.Rendering.ShadowCastingMode.Off;
			}
		}

		public static void DisableReceiveShadowsForAllInside(Transform src)
		{
			foreach(Renderer r in src.GetComponentsInChildren<Renderer>())
			{
				r.receiveShadows=false;
			}
		}

		public static Vector3 GetCentroid(List<Transform> transformList)
		{
			Vector3 centroid=Vector3.zero;
			foreach(Transform t in transformList)
			{
				centroid+=t.position;
			}
			return centroid/transformList.Count;
		}

		/// <summary>
		/// Finds the object of that name, or makes an empty one.
		/// </summary>
		public static GameObject CreateContainerIfNotExists(string name)
		{
			GameObject container=GameObject.Find(name);
			if(container==null)
			{
				container=new GameObject(name);
			}
			return container;
		}

		public static void PlaySound(AudioSource source, AudioClip clip, float volume)
		{
			if(source && clip)
			{
				source.PlayOneShot(clip,volume);
			}
		}

		/// <summary>
		/// The ragdoll's bodies inside become kinematic, so the animation drives them.
		/// </summary>
		public static void DeactivateChildsRigidBody(Transform src)
		{
			foreach(Rigidbody r in src.GetComponentsInChildren<Rigidbody>())
			{
				r.isKinematic=true;
			}
		}

		/// <summary>
		/// The ragdoll's bodies inside are simulated again, so the body falls loose.
		/// </summary>
		public static void ActivateChildsRigidBody(Transform src)
		{
			foreach(Rigidbody r in src.GetComponentsInChildren<Rigidbody>())
			{
				r.isKinematic=false;
			}
		}
	}
}
