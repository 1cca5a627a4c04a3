/*
 * Spawns short-lived impact effects at raycast hits. AddParticle picks sparks or blood from the
 * hit collider's particle type. Each effect is placed under one container object created in Awake
 * and destroyed half a second later.
 */
using UnityEngine;

namespace RALNEVAN.OneClickWeaponCreator
{
    public class ParticleHandler : MonoBehaviour
    {
        //open prefabs
        public GameObject sparkParticle;
        public GameObject bloodParticle;

        public static ParticleHandler Singleton = null;

        private GameObject particleContainer;

        void Awake()
        {
            Singleton = this;
            // The container is created at the scene root, so every spawned effect sits under this
            // one object.
            particleContainer = new GameObject("_PARTICLES");
        }


        /// <summary>
        /// Only the metal and blood types spawn anything; wood, ground, none and any other type do
        /// nothing. The spawn goes through Singleton, so it uses the prefabs and container of the
        /// most recently awakened handler.
        /// </summary>
        public void AddParticle(RaycastHit hit)
        {
            if (hit.collider && hit.collider.gameObject)
            {
                DecalAndParticleType.ParticleType type = DecalAndParticleType.GetParticleType(hit.collider);
                switch (type)
                {
                    case DecalAndParticleType.ParticleType.noParticle:
                        break;
                    case DecalAndParticleType.ParticleType.metal:
                        Singleton.NewSpark(hit.point, hit.normal);
                        break;
                    case DecalAndParticleType.ParticleType.wood:
                        break;
                    case DecalAndParticleType.ParticleType.ground:
                        break;
                    case DecalAndParticleType.ParticleType.blood:
                        Singleton.NewBlood(hit.point, hit.normal);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Does nothing without a spark prefab. Each axis gets its own offset in [-0.15, 0.15], so
        /// a spark lands inside a 0.3-unit cube centred on the hit. The rotation turns the prefab's
        /// up axis to the surface normal.
        /// </summary>
        public void NewSpark(Vector3 hitPoint, Vector3 hitNormal)
        {
            if (sparkParticle)
            {
                // position
                Vector3 auxSpread = new Vector3(0.15f * Random.Range(-1.0f, 1.0f),
                    0.15f * Random.Range(-1.0f, 1.0f),
                    0.15f * Random.Range(-1.0f, 1.0f));
                // spark creation
                GameObject newSpark = Instantiate(sparkParticle,
                    hitPoint + auxSpread,
                    Quaternion.FromToRotation(Vector3.up, hitNormal));
                newSpark.transform.parent = particleContainer.transform;
                Destroy(newSpark, 0.5f);
            }
        }

        /// <summary>
        /// Works like NewSpark, but the effect is placed exactly at the hit point with no spread.
        /// </summary>
        public void NewBlood(Vector3 hitPoint, Vector3 hitNormal)
        {
            if (bloodParticle)
            {
                // blood creation
                GameObject newBlood = Instantiate(bloodParticle,
                    hitPoint,
                    Quaternion.FromToRotation(Vector3.up, hitNormal));
                newBlood.transform.parent = particleContainer.transform;
                Destroy(newBlood, 0.5f);
            }
        }
    }
}
