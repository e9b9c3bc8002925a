/*
 * Bundles the shooter, start position, velocity, damage, projectile setting and extra bullet flags
 * of one shot into a single value, filled in one constructor call.
 */
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Game.Data;

namespace Paris.Game.Actor.Projectiles
{
    /// <summary>
    /// A snapshot of a shot projectile, passed as the payload of the ShootProjectile packet.
    /// </summary>
    public struct ShootProjectileExtraInfo
    {
        public Character Owner;
        public Vector3 Position;
        public Vector3 Speed;
        public DamageInfo DmgInfo;
        public ProjectileSettingType ProjectileSetting;
        public BulletFlags ExtraFlags;

        /// <summary>
        /// Sets all six fields; default(ShootProjectileExtraInfo) leaves each at its zero or null
        /// value instead.
        /// </summary>
        public ShootProjectileExtraInfo(Character owner, Vector3 position, Vector3 speed, DamageInfo dmgInfo, ProjectileSettingType projectileSetting, BulletFlags extraFlags)
        {
            Owner = owner;
            Position = position;
            Speed = speed;
            DmgInfo = dmgInfo;
            ProjectileSetting = projectileSetting;
            ExtraFlags = extraFlags;
        }
    }
}
