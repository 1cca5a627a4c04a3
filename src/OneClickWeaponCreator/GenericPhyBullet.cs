using UnityEngine;
using RALNEVAN.OneClickWeaponCreator;

namespace RALNEVAN.Generic
{
	/// <summary>
	/// A pooled bullet: it flies from the weapon's launch zone and, at its first hit, lets the shooter
	/// mark the spot and hurts the character hit; then, or once its time is up, it goes back to the
	/// pool (inactive).
	/// </summary>
	public class GenericPhyBullet : MonoBehaviour
	{
		public float speed = 200;//Units per second

		MainCharacter shooter;
		GenericWeapon weapon;
		float lifeCounter;

		/// <summary>
		/// The bullet flies along rotation, turned at random up to dispersion degrees each way, for
		/// lifeTime seconds at most.
		/// </summary>
		public void ShootBullet(MainCharacter shooter, GenericWeapon weapon, float lifeTime, float dispersion, Quaternion rotation)
		{
			this.shooter = shooter;
			this.weapon = weapon;
			lifeCounter = lifeTime;

			// An AI shooter strays more, by its handicap.
			if (shooter.AIEnabled)
			{
				dispersion *= shooter.AIDispersionHandicap;
			}

			transform.position = weapon.LaunchZone.position;
			transform.rotation = rotation * Quaternion.Euler(Random.Range(-dispersion, dispersion), Random.Range(-dispersion, dispersion), 0);
		}

		void Update()
		{
			// The path of this frame is tested with a ray, so a fast bullet can't pass through a wall.
			float step = speed * Time.deltaTime;
			RaycastHit hit;

			if (Physics.Raycast(transform.position, transform.forward, out hit, step))
			{
				shooter.CatchBulletHit(hit);

				MainCharacter target = BasicFunctions.GetParentMainCharacter(hit.transform);
				if (target && (target != shooter))
				{
					Hurt(shooter, target, weapon.Damage, "GenericPhyBullet");
				}

				gameObject.SetActive(false);
				return;
			}

			transform.position += step * transform.forward;

			lifeCounter -= Time.deltaTime;
			if (lifeCounter <= 0)
			{
				gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// The shots of an AI hurt a player by their damage times the difficulty multiplier.
		/// </summary>
		public static void Hurt(MainCharacter shooter, MainCharacter target, float damage, string zone)
		{
			if (shooter.AIEnabled && !target.AIEnabled)
			{
				damage *= BasicFunctions.GetDifficultyMultiplier();
			}
			target.ReceiveAttack(damage, zone);
		}
	}
}
