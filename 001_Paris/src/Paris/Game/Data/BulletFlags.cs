/*
 * Bullet behaviours as a bit set: each member is a distinct power of two, so members combine with
 * bitwise OR.
 */
using System;

namespace Paris.Game.Data
{
	[Flags]
	public enum BulletFlags
	{
		/// <summary>
		/// None is the empty set; for example, Pierce | Bounce is 3.
		/// </summary>
		None = 0,
		Pierce = 1,
		Bounce = 2,
		Fragment = 4,
		Large = 8,
		Heavy = 16,
		Homing = 32,
		PassThruWalls = 64,
		RotateOnSpawn = 128,
		RotateToDirection = 256,
		BigExplosionOnDeath = 512,
		UseCyclingAnim = 1024,
		DeflectOtherProjectiles = 2048,
		DoesntBounceOnJumpThru = 4096,
		DeathOnDisappearance = 8192,
		Explosive = 16384,
		Shock = 32768,
		Targetted = 65536,
		KeepSpeedOnBounce = 131072,
		SinePattern = 262144,
		ExplosionDamage = 524288,
	}
}
