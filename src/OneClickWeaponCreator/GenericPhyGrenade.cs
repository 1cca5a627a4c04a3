using UnityEngine;
using RALNEVAN.OneClickWeaponCreator;

namespace RALNEVAN.Generic
{
	/// <summary>
	/// A pooled grenade: thrown from the launch zone along its forward, it falls on an arc and
	/// explodes where it first lands, or in the air once its fuse has burnt; then it goes back to the
	/// pool (inactive).
	/// </summary>
	public class GenericPhyGrenade : MonoBehaviour
	{
		public float speed = 15;//Units per second at the throw
		public float fuse = 3;//Seconds before it explodes in the air
		public float blastRadius = 5;
		public GameObject explosion;//Shown for 2 seconds where it explodes

		MainCharacter shooter;
		GenericWeapon weapon;
		Vector3 velocity;
		float fuseCounter;

		public void LaunchGrenade(MainCharacter shooter, GenericWeapon weapon)
		{
			this.shooter = shooter;
			this.weapon = weapon;
			transform.position = weapon.LaunchZone.position;
			velocity = speed * weapon.LaunchZone.forward;
			fuseCounter = fuse;
		}

		void Update()
		{
			velocity += Physics.gravity * Time.deltaTime;
			Vector3 step = velocity * Time.deltaTime;
			RaycastHit hit;

			if (Physics.Raycast(transform.position, step, out hit, step.magnitude))
			{
				Explode(hit.point);
				return;
			}

			transform.position += step;

			fuseCounter -= Time.deltaTime;
			if (fuseCounter <= 0)
			{
				Explode(transform.position);
			}
		}

		void Explode(Vector3 point)
		{
			Blast(shooter, weapon.Damage, point, blastRadius, explosion, "GenericPhyGrenade");
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Shows the explosion at point and hurts each active character nearer than radius to it, the
		/// shooter aside.
		/// </summary>
		public static void Blast(MainCharacter shooter, float damage, Vector3 point, float radius, GameObject explosion, string zone)
		{
			if (explosion)
			{
				Destroy(Instantiate(explosion, point, Quaternion.identity), 2);
			}

			for (int i=0; i<MainCharacter.MainCharacterList.Count; i++)
			{
				MainCharacter c = MainCharacter.MainCharacterList[i];

				if ((c != shooter) && c.gameObject.activeInHierarchy && (Vector3.Distance(c.transform.position, point) < radius))
				{
					GenericPhyBullet.Hurt(shooter, c, damage, zone);
				}
			}
		}
	}
}
