// Engine stand-in: DamageInfo, what an attack does to its victim: who deals it, how much, and how.
using Paris.Engine;

namespace Paris.Damage
{
	/// <summary>
	/// A hit passed from attacker to victim. Each info gets its own DamageID, which a victim
	/// remembers so that one attack touching it over several frames counts once.
	/// </summary>
	public class DamageInfo
	{
		/// <summary>
		/// The DamageFlag values under the name Worm reads them by.
		/// </summary>
		public static class DamageType
		{
			public const DamageFlag Explosion = DamageFlag.Explosion;
		}

		private static int nextID = 1;

		public GameObject2d Owner { get; set; }

		public float RawDamage { get; set; }

		public DamageFlag DamageProperties { get; set; }

		public int DamageID { get; set; }

		public DamageInfo()
		{
			RefreshID();
		}

		public DamageInfo(GameObject2d sender, float damage, DamageFlag flag = DamageFlag.None)
			: this()
		{
			Owner = sender;
			RawDamage = damage;
			DamageProperties = flag;
		}

		/// <summary>
		/// Gives the info a new DamageID, so that the same attack hits again.
		/// </summary>
		public void RefreshID()
		{
			DamageID = nextID;
			nextID = nextID == int.MaxValue ? 1 : nextID + 1;
		}
	}
}
