using UnityEngine;
using RALNEVAN.OneClickWeaponCreator;

namespace RALNEVAN.Generic
{
	/// <summary>
	/// One weapon of a hero: its kind, its aim pose, its shot values and its magazine. The hero fires
	/// it from LaunchZone and spends one bullet of ActualBullets per shot.
	/// </summary>
	public class GenericWeapon : MonoBehaviour
	{
		public enum WeaponType
		{
			basicGun,
			shotgun,
			rifle,
			grenadeLauncher,
			noWeapon,
			machinegun,
			bazooka
		}

		public WeaponType weaponType = WeaponType.rifle;
		public string weaponName = "RIFLE";

		public Vector3 aimOffset;//Added to PlayerAim's local position while aiming
		public Vector3 aimRotation;//Local rotation (euler) of the weapon mesh while aiming
		public float aimFOV = 20;//Field of view while aiming

		public float Damage = 10;//Life taken from a character per hit
		public float Dispersion = 1;//Degrees a bullet may stray from the aim, each way
		public float ShootMinTime = 0.1f;//Minimum seconds between two shots
		public float ShootSpeed = 1;//Speed of the shoot clip
		public bool RecoilEnabled = true;
		public float RecoilSpeed = 1;
		public Transform LaunchZone;//The muzzle: shots leave from here along its forward
		public int BulletsPerShoot = 1;//Bullets (or grenades) sent by one shot
		public int MaxBullets = 30;
		public int ActualBullets = 30;

		public AudioClip shootSound;

		/// <summary>
		/// An empty magazine needs ammo; a noWeapon never does.
		/// </summary>
		public bool GetWeNeedAmmo()
		{
			return (weaponType != WeaponType.noWeapon) && (ActualBullets <= 0);
		}

		/// <summary>
		/// One shot spent; an empty magazine stays at zero.
		/// </summary>
		public void DecreaseActualWeaponActualBullets(string zone)
		{
			if (ActualBullets <= 0)
			{
				Debug.Log("NOTE -> no bullets to spend in "+zone);
				return;
			}
			ActualBullets--;
		}

		public void Reload()
		{
			ActualBullets = MaxBullets;
		}

		/// <summary>
		/// One more bullet, up to the maximum.
		/// </summary>
		public void ReloadOne()
		{
			if (ActualBullets < MaxBullets)
			{
				ActualBullets++;
			}
		}

		/// <summary>
		/// The shot sound, heard where the shooter stands.
		/// </summary>
		public void NewShoot(MainCharacter shooter)
		{
			if (shootSound)
			{
				AudioSource.PlayClipAtPoint(shootSound, shooter.transform.position);
			}
		}
	}
}
