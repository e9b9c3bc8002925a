/*
 * Central tuning data for projectiles: named constants for template paths, ranges, speeds and
 * deflection and lobbing values, plus a private table of ProjectileSetting entries read through
 * the GetInfo extension. GetInfo turns a ProjectileSettingType into an array position by its
 * integer value, so the table's entry order is the contract with that enum. Inserting, removing or
 * reordering an entry shifts every later lookup onto the wrong settings. Several entries share a
 * template path and differ only in speed, range, flags or the speed-effect and big-variant
 * switches.
 */
using System;
using Microsoft.Xna.Framework;

namespace Paris.Game.Data
{
    public static class BulletData
    {
        #region Descriptors

        /// <summary>
        /// A factor just under one: as a multiplier it keeps 95 percent of a value, so 200 becomes
        /// 190.
        /// </summary>
        public const float BULLET_BOUNCE_RATIO = 0.95f;
        /// <summary>
        /// Vector3 is a struct and cannot be a C# const, so it is static readonly; the field cannot
        /// be reassigned, and its components cannot be assigned through it.
        /// </summary>
        public static readonly Vector3 LOBBED_CANNONBALL_SPEED = new Vector3( 250f, 450f, 0.0f );

        /// <summary>
        /// Template paths as verbatim strings, so the backslash needs no escaping. The table below
        /// writes its templates as literals instead of using these constants, so editing a constant
        /// here changes no table entry.
        /// </summary>
        public const string ENEMY_BULLET_PROJECT = @"Bullets\EnemyBullet";
        public const string SHAMAN_BULLET_PROJECT = @"Bullets\ShamanBullet";
        public const string BOMB_BULLET_PROJECT = @"Bullets\Bomb";
        public const string ELECTRO_BULLET_PROJECT = @"Bullets\ElectroBullet";
        public const string SEEKER_PROJECT = @"Bullets\SeekerMissile";
        public const string CANNONBALL_PROJECT = @"Bullets\CannonBall";
        public const string INCENDIARY_CANNONBALL_PROJECT = @"Bullets\IncendiaryCannonBall";
        public const string SHOCK_BULLET_PROJECT = @"Bullets\ShockBullet";
        public const string WORM_BULLET_PROJECT = @"Bullets\WormBullet";
        public const string SPIKE_BULLET_PROJECT = @"Bullets\SpikeBullet";
        public const string SPIKED_BALL_PROJECT = @"Bullets\SpikedBall";
        public const string GHOST_BOUNCY_PROJECT = @"Bullets\GhostBouncy";
        public const string VONGUU_SINE_PROJECT = @"Bullets\VonGuuSine";
        /// <summary>
        /// Same path as ENEMY_BULLET_PROJECT, so goblin bullets load the standard enemy bullet
        /// template.
        /// </summary>
        public const string GOBLIN_BULLET_PROJECT = @"Bullets\EnemyBullet";
        public const string BIG_ENEMY_BULLET_PROJECT = @"Bullets\BigEnemyBullet";
        public const string VONGUU_ENEMY_PROJECT = @"Bullets\VonGuuEnemyBullet";

        /// <summary>
        /// Travel ranges. The patrol value of 1000 is the one most enemy table entries use,
        /// including the cannonballs, worm and shock bullet. Seeker and shock-seeker entries use
        /// the shorter 500.
        /// </summary>
        public const float PATROL_BULLET_RANGE = 1000f;
        public const float SEEKER_BULLET_RANGE = 500f;
        public const float SPIKE_BALL_RANGE = 700f;

        /// <summary>
        /// Base speeds. Some table entries repeat these numbers as literals (worm 60, spike bullet
        /// 80, goblin 150), so changing SPIKE_BULLET_SPEED or GOBLIN_BULLET_SPEED alone leaves
        /// those entries as they are.
        /// </summary>
        public const float PATROL_BULLET_SPEED = 130f;
        public const float SEEKER_BULLET_SPEED = 75f;
        public const float SHAMAN_BULLET_SPEED = 100f;
        public const float GHOST_BULLET_SPEED = 100f;
        public const float CANNONBALL_SPEED = 150f;
        public const float SHOCK_BULLET_SPEED = 100f;
        /// <summary>
        /// Slower than the plain shock bullet (60 against 100); its table entry pairs it with
        /// SEEKER_BULLET_RANGE and homing.
        /// </summary>
        public const float SHOCK_SEEKER_SPEED = 60f;
        public const float SPIKE_BULLET_SPEED = 80f;
        public const float SPIKE_BALL_SPEED = 90f;
        public const float GOBLIN_BULLET_SPEED = 150f;

        /// <summary>
        /// Deflection parameters live outside ProjectileSetting; no table entry carries them, so
        /// they are read directly by name.
        /// </summary>
        public const float BULLET_DEFLECT_ANGLE = 150f;
        public const float BULLET_DEFLECT_RANGE = 0f;
        public const float BULLET_DEFLECT_ACCEL = 200f;
        public const float BULLET_DEFLECT_SPEED = 150f;
        public const float BULLET_DEFLECT_MAX_SPEED = 20f;

        /// <summary>
        /// As multipliers, the two factors of 1 leave a value unchanged, while the speed factor of
        /// 2 doubles it, e.g. 150 becomes 300.
        /// </summary>
        public const float LOBBED_CANNONBALL_BASE_ACCEL = 1f;
        public const float LOBBED_CANNONBALL_GRAVITY_ACCEL_FACTOR = 1f;
        public const float LOBBED_CANNONBALL_GRAVITY_SPEED_FACTOR = 2f;

        /// <summary>
        /// A fraction of 35 percent; for example, 0.35 of 20 damage is 7.
        /// </summary>
        public const float FRAGMENT_BULLET_MAIN_DMG = 0.35f;
        #endregion

        /// <summary>
        /// Extension method, so callers can write type.GetInfo(). The table holds 28 entries (six
        /// player, then enemy ones), so integer values 0 to 27 return an entry, e.g. 6 gives the
        /// first patrol EnemyBullet setting, while 28 or -1 return null. Callers must handle null,
        /// and every entry is one shared instance per type.
        /// </summary>
        public static ProjectileSetting GetInfo( this ProjectileSettingType bullet )
        {
            // An enum variable can hold any int, including ones with no named member, so the value
            // is range-checked rather than trusted.
            int index = (int)bullet;
            // Returning null here replaces the IndexOutOfRangeException the array access would
            // throw.
            if ( index < 0 || index >= PROJECTILE_INFO.Length )
                return null;
            // Casts again; the result equals index, which already passed the bounds check.
            return PROJECTILE_INFO[(int)bullet];
        }

        // Index needs to match value of ProjectileSettingType
        private static readonly ProjectileSetting[] PROJECTILE_INFO = new ProjectileSetting[] {
			// PLAYER
			new ProjectileSetting { Template = @"Bullets\PlayerBullet" },
			new ProjectileSetting { Template = @"Bullets\Player2xBullet" },
			new ProjectileSetting { Template = @"Bullets\PlayerSecondaryBullet" },
            new ProjectileSetting { Template = @"Bullets\PlayerBullet" },
			new ProjectileSetting { Template = @"Bullets\PlayerChargeBullet" },
			new ProjectileSetting { Template = @"Bullets\Player2xChargeBullet" },

			// ENEMIES
			new ProjectileSetting { 
				Template = @"Bullets\EnemyBullet",
                Speed = PATROL_BULLET_SPEED,
                Range = PATROL_BULLET_RANGE,
                AffectedBySpeedEffect = true,
				AffectedByBigVariant = true,
				},
			new ProjectileSetting { 
				Template = @"Bullets\EnemyBullet",
                Speed = PATROL_BULLET_SPEED,
                Range = PATROL_BULLET_RANGE,
                AffectedBySpeedEffect = true,
				AffectedByBigVariant = true,
				},
			new ProjectileSetting { 
                Template = @"Bullets\ElectroBullet",
                Speed = PATROL_BULLET_SPEED,
                Range = PATROL_BULLET_RANGE,
                Flags = BulletFlags.PassThruWalls,
                AffectedBySpeedEffect = true
				},
			new ProjectileSetting { 
                Template = @"Bullets\Bomb",
                Speed = PATROL_BULLET_SPEED,
                Range = PATROL_BULLET_RANGE,
                Flags = BulletFlags.DeflectOtherProjectiles | BulletFlags.ExplosionDamage,
				},
			new ProjectileSetting { 
				Template = @"Bullets\EnemyBullet",
                Speed = PATROL_BULLET_SPEED,
                Range = PATROL_BULLET_RANGE,
                Flags = BulletFlags.PassThruWalls,
                AffectedBySpeedEffect = true,
				AffectedByBigVariant = true,
				},
			new ProjectileSetting { 
				Template = @"Bullets\ShamanBullet", 
				Speed = SHAMAN_BULLET_SPEED,
				Range = PATROL_BULLET_RANGE,
                Flags = BulletFlags.PassThruWalls,
                AffectedBySpeedEffect = true
				},
			new ProjectileSetting { 
				Template = @"Bullets\EnemyBullet",
                Speed = PATROL_BULLET_SPEED,
                Range = PATROL_BULLET_RANGE,
                AffectedBySpeedEffect = true,
				AffectedByBigVariant = true,
				},
			new ProjectileSetting { 
				Template = @"Bullets\SeekerMissile", // Seeker missile 
				Speed = SEEKER_BULLET_SPEED,
				Range = SEEKER_BULLET_RANGE,
                Flags = BulletFlags.Homing | BulletFlags.PassThruWalls | BulletFlags.RotateToDirection | BulletFlags.DeathOnDisappearance | BulletFlags.Explosive | BulletFlags.ExplosionDamage,
				},
			new ProjectileSetting { 
				Template = @"Bullets\CannonBall", 
				Speed = CANNONBALL_SPEED,
				Range = PATROL_BULLET_RANGE,
                Flags = BulletFlags.DeflectOtherProjectiles | BulletFlags.ExplosionDamage,
				},
			new ProjectileSetting { 
				Template = @"Bullets\CannonBall",
				Speed = CANNONBALL_SPEED,
				Range = PATROL_BULLET_RANGE,
                Flags = BulletFlags.Heavy | BulletFlags.DeflectOtherProjectiles | BulletFlags.ExplosionDamage,
				},
			new ProjectileSetting { 
				Template = @"Bullets\IncendiaryCannonBall", 
				Speed = CANNONBALL_SPEED,
				Range = PATROL_BULLET_RANGE,
                Flags = BulletFlags.DeflectOtherProjectiles | BulletFlags.ExplosionDamage,
				},
			new ProjectileSetting { 
				Template = @"Bullets\IncendiaryCannonBall",
				Speed = CANNONBALL_SPEED,
				Range = PATROL_BULLET_RANGE,
                Flags = BulletFlags.Heavy | BulletFlags.DeflectOtherProjectiles,
				},
			new ProjectileSetting { // worm bullet
				Template = @"Bullets\WormBullet",
				Speed = 60f,
				Range = PATROL_BULLET_RANGE,
                AffectedBySpeedEffect = true
				},
			new ProjectileSetting {	// electro
			    Template = @"Bullets\ShockBullet",
                Speed = SHOCK_BULLET_SPEED,
			    Range = PATROL_BULLET_RANGE,
			    Flags = BulletFlags.Shock,
                AffectedBySpeedEffect = true
			},
			new ProjectileSetting { // shock seeker
			    Template = @"Bullets\ShockBullet",
                Speed = SHOCK_SEEKER_SPEED,
			    Range = SEEKER_BULLET_RANGE,
			    Flags = BulletFlags.Homing | BulletFlags.PassThruWalls | BulletFlags.DeathOnDisappearance | BulletFlags.Shock,
                AffectedBySpeedEffect = true
			},
			new ProjectileSetting { // spikey bullet
			    Template = @"Bullets\SpikeBullet",
                Speed = 80f,
			    Range = PATROL_BULLET_RANGE,
			    Flags = BulletFlags.PassThruWalls | BulletFlags.RotateToDirection | BulletFlags.DeathOnDisappearance
			},
			new ProjectileSetting { // chemist potions
				Template = @"Bullets\EnemyBullet",
                Speed = PATROL_BULLET_SPEED,
				Range = 500f,
                Flags = BulletFlags.PassThruWalls | BulletFlags.Targetted,
                AffectedBySpeedEffect = true,
				AffectedByBigVariant = true
			},
			new ProjectileSetting { // spiked ball
			    Template = @"Bullets\SpikedBall",
                Speed = SPIKE_BALL_SPEED,
			    Range = SPIKE_BALL_RANGE,
			    Flags = BulletFlags.Bounce | BulletFlags.DeathOnDisappearance | BulletFlags.KeepSpeedOnBounce
			},
			new ProjectileSetting {	// ghost bouncy
			    Template = @"Bullets\GhostBouncy"
			},
			new ProjectileSetting { // VonGuu
			    Template = @"Bullets\VonGuuSine",
                Speed = PATROL_BULLET_SPEED,
			    Range = 1000f
			},
			new ProjectileSetting {	// Goblin
                Template = @"Bullets\EnemyBullet",
                Speed = 150f,
                Range = PATROL_BULLET_RANGE,
				Flags = BulletFlags.PassThruWalls
			},
			new ProjectileSetting {	// VonGuu Red
                Template = @"Bullets\VonGuuEnemyBullet",
                Speed = PATROL_BULLET_SPEED,
				Range = PATROL_BULLET_RANGE,
				AffectedBySpeedEffect = true,
				AffectedByBigVariant = true
			},
		};
    }
}
