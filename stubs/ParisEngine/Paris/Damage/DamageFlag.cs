// Engine stand-in: DamageFlag, the properties a hit carries besides its amount.
namespace Paris.Damage
{
	/// <summary>
	/// One bit per property of a hit; the other spellings the game uses are aliases.
	/// </summary>
	[global::System.Flags]
	public enum DamageFlag
	{
		None = 0,
		Explosion = 1 << 0,
		Melee = 1 << 1,
		Projectile = 1 << 2,
		Shock = 1 << 3,
		Poison = 1 << 4,
		Pierce = 1 << 5,
		AreaOfEffect = 1 << 6,
		CriticalHit = 1 << 7,
		Push = 1 << 8,
		NoRepel = 1 << 9,
		NoKill = 1 << 10,
		BreakableBlock = 1 << 11,

		/// <summary>
		/// Kills outright.
		/// </summary>
		Death = 1 << 12,
		IgnoreInvincibility = 1 << 13,
		DisallowBlocking = 1 << 14,
		ImpactOnlyHazard = 1 << 15,

		/// <summary>
		/// Dealt by an enemy.
		/// </summary>
		Enemy = 1 << 16,

		/// <summary>
		/// Dealt by a player.
		/// </summary>
		Player = 1 << 17,
		Contact = 1 << 18,
		Crusher = 1 << 19,
		Laser = 1 << 20,
		CriticalOnly = 1 << 21,
		Owner = 1 << 22,
		IndestructibleBy = 1 << 23,
		Bomb = 1 << 24,

		NONE = None,
		Undefined = None,
		Slash = Melee,
		Shot = Projectile,
		Bullet = Projectile,
		ProjectileHit = Projectile,
		FromProjectile = Projectile,
		EnemyBullet = Projectile,
		WardroidBullet = Projectile,
		EMP = Shock,
		POISON = Poison,
		Penetrating = Pierce,
		Large = AreaOfEffect,
		PushBack = Push,
		Void = Death,
		DestroyTarget = Death,
		ENEMY = Enemy,
		EnemyDMG = Enemy,
		LaserBeam = Laser,

		/// <summary>
		/// The properties that make a hit count even with no raw damage.
		/// </summary>
		Damaging = Explosion | Melee | Projectile | Pierce | Death,
	}
}
