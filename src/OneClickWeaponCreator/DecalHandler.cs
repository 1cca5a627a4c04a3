using UnityEngine;
using System.Collections.Generic;
using RALNEVAN.Basics;

namespace RALNEVAN.OneClickWeaponCreator
{
    /// <summary>
    /// Pools a fixed set of bullet hole marks created once at start and reuses them in a ring, so
    /// the scene never holds more than maxDecals marks.
    /// </summary>
    public class DecalHandler : MonoBehaviour
    {
        //open prefabs
        public GameObject bulletDecal;
        public static DecalHandler Singleton = null;

        private int actualDecalIndex = 0;
        public int maxDecals = 100;
        private List<GameObject> bulletDecalList = new List<GameObject>();

        void Start()
        {
            Singleton = this;

            if (bulletDecal != null)
            {

                for (int i = 0; i < maxDecals; i++)
                {
                    GameObject newBulletDecal = Instantiate(bulletDecal);

                    // Pooled marks wait far away until a hit places them, so unused ones stay out
                    // of view.
                    newBulletDecal.transform.position = BasicDefines.TOO_FAR_POSITION;
                    newBulletDecal.transform.parent = transform;
                    newBulletDecal.name = "BulletDecall";

                    // add decall to the list
                    bulletDecalList.Add(newBulletDecal);
                }
            }
            else
            {
                Debug.Log("NOTE -> bulletDecal prefab not defined, you have to add it");
            }
        }

        /// <summary>
        /// With maxDecals at 0 or no prefab the list is empty and indexing it here throws once a
        /// hit needs a mark.
        /// </summary>
        public void AddDecal(RaycastHit hit)
        {
            if (DecalAndParticleType.GetDecalType(hit.collider) != DecalAndParticleType.DecalType.noDecals)
            {
                if (hit.collider && hit.collider.gameObject)
                {
                    // A mark gone with the object it was on is made anew for its slot.
                    if (!bulletDecalList[actualDecalIndex])
                    {
                        bulletDecalList[actualDecalIndex] = Instantiate(bulletDecal);
                        bulletDecalList[actualDecalIndex].name = "BulletDecall";
                    }

                    // Lifting the mark 0.01 along the normal keeps it off the surface so the two
                    // do not flicker against each other.
                    bulletDecalList[actualDecalIndex].transform.position = hit.point + 0.01f * hit.normal.normalized;

                    bulletDecalList[actualDecalIndex].transform.rotation =
                        Quaternion.FromToRotation(Vector3.up, hit.normal);

                    // Parenting to the hit object makes the mark follow it when it moves; when it
                    // is destroyed the mark goes too, until its slot comes round again.
                    bulletDecalList[actualDecalIndex].transform.parent = hit.collider.transform;
                    actualDecalIndex++;
                    // Wraps the index, so with 100 marks the 101st hit moves the oldest mark.
                    if (actualDecalIndex >= bulletDecalList.Count) actualDecalIndex = 0;
                }

            }
        }

    }
}
