/*
 * Keys projectile settings for the player, ordinary enemies, cannon-ball enemies, specific enemies
 * and a boss. Count, at 28, is the number of settings.
 */
namespace Paris.Game.Data
{
    public enum ProjectileSettingType
    {
        // Player setting
        Player,
        /// <summary>
        /// Each player setting is followed by its double-size form, so each base value is even and
        /// its double-size value is one higher.
        /// </summary>
        PlayerDoubleSize,

        PlayerSecondary,
        PlayerSecondaryDoubleSize,

        PlayerCharge,
        PlayerChargeDoubleSize,

        // Enemies
        SentryGun,
        Patrol,
        Electrocutioneer,
        Bomber,
        Sniper,
        Shaman,
        Ghost,
        Seeker,

        // CannonBallEnemy
        CannonBall,
        LobbedCannonBall,
        IncendiaryCannonBall,
        IncendiaryLobbedCannonBall,

        // Specific enemies
        WormBullet,
        ShockBullet,
        ShockSeeker,
        SpikeBullet,
        TargettedBullet,
        SpikedBall,
        GhostBouncyBullet,
        VonGuuSineBullet,
        GoblinBullet,

        // Boss
        VonGuuEnemyBullet,

        Count
    }
}
