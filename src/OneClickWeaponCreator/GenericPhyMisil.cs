using UnityEngine;
using RALNEVAN.OneClickWeaponCreator;

namespace RALNEVAN.Generic
{
	/// <summary>
	/// A pooled missile: it flies straight and explodes at its first hit, hurting the characters near
	/// it. It works from its throw until it explodes or its time is up.
	/// </summary>
	public class GenericPhyMisil : MonoBehaviour
	{
		public const int MAX_MISIL_NUMBER = 5;//Missiles each hero keeps in its pool

		public float speed = 40;//Units per second
		public float lifeTime = 5;//Seconds it flies before it stops working unexploded
		public float blastRadius = 6;
		public GameObject explosion;//Shown for 2 seconds where it explodes

		MainCharacter shooter;
		GenericWeapon weapon;
		Vector3 direction;
		float lifeCounter;
		bool working;

		public bool GetIsWorking()
		{
			return working;
		}

		public void ThrowMisil(MainCharacter shooter, GenericWeapon weapon, Vector3 position, Quaternion rotation, Vector3 direction)
		{
			this.shooter = shooter;
			this.weapon = weapon;
			this.direction = direction.normalized;
			transform.position = position;
			transform.rotation = rotation;
			lifeCounter = lifeTime;
			working = true;
		}

		void Update()
		{
			float step = speed * Time.deltaTime;
			RaycastHit hit;

			if (Physics.Raycast(transform.position, direction, out hit, step))
			{
				GenericPhyGrenade.Blast(shooter, weapon.Damage, hit.point, blastRadius, explosion, "GenericPhyMisil");
				StopWorking();
				return;
			}

			transform.position += step * direction;

			lifeCounter -= Time.deltaTime;
			if (lifeCounter <= 0)
			{
				StopWorking();
			}
		}

		void StopWorking()
		{
			working = false;
			gameObject.SetActive(false);
		}
	}
}
