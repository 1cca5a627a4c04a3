using UnityEngine;

namespace RALNEVAN.OneClickWeaponCreator
{
	/// <summary>
	/// A surface's kind, put on a collider's object: whether bullets leave marks on it and which
	/// effect a hit shows (ParticleHandler).
	/// </summary>
	public class DecalAndParticleType : MonoBehaviour
	{
		public enum DecalType
		{
			normalDecals,
			noDecals
		}

		public enum ParticleType
		{
			noParticle,
			metal,
			wood,
			ground,
			blood
		}

		public DecalType decalType = DecalType.normalDecals;
		public ParticleType particleType = ParticleType.metal;

		/// <summary>
		/// A collider without a kind takes decals.
		/// </summary>
		public static DecalType GetDecalType(Collider c)
		{
			DecalAndParticleType t = c.GetComponent<DecalAndParticleType>();
			return t ? t.decalType : DecalType.normalDecals;
		}

		/// <summary>
		/// A collider without a kind sparks, as metal does.
		/// </summary>
		public static ParticleType GetParticleType(Collider c)
		{
			DecalAndParticleType t = c.GetComponent<DecalAndParticleType>();
			return t ? t.particleType : ParticleType.metal;
		}
	}
}
