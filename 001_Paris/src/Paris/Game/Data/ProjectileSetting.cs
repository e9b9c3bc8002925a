/*
 * Holds the settings for one projectile as settable properties, with no behaviour of its own.
 */
using System;
using Paris.Engine.System;

namespace Paris.Game.Data
{
    public class ProjectileSetting
    {
        /// <summary>
        /// Only HitSound (-1) and Flags (None) get explicit starting values. Template stays null,
        /// the float and int properties stay 0, and both booleans stay false.
        /// </summary>
        public ProjectileSetting()
        {
            HitSound = -1;
            Flags = BulletFlags.None;
        }

        public string Template { get; set; }
        public float Speed { get; set; }
        public float Range { get; set; }
        public BulletFlags Flags { get; set; }
        public int Anim { get; set; }
        public ProjectileSettingType FragmentSetting { get; set; }
        public int HitSound { get; set; }
        public bool AffectedBySpeedEffect { get; set; }
        public bool AffectedByBigVariant { get; set; }
    }
}
