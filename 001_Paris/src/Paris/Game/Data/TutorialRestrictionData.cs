/*
 * Defines three fixed tutorial restrictions, each an effect in the unique slot whose stats enable
 * one flag: ShotDisable, SlowmoDisable or HookDisable.
 */
namespace Paris.Game.Data
{
    public class TutorialRestrictionInfo : IEffectInfo
    {
        public TutorialRestrictionInfo(LocID name, EffectStats stats)
        {
            Name = name;
            Slot = EffectSlot.UniqueSlot;
            Stats = stats;
        }

        /// <summary>
        /// Private setters mean these values are fixed once the constructor runs.
        /// </summary>
        public LocID Name { get; private set; }
        public EffectSlot Slot { get; private set; }
        public EffectStats Stats { get; private set; }
    }

    public static class TutorialRestrictionData
    {
        /// <summary>
        /// Every entry uses LocID.Count as its name.
        /// </summary>
        public static readonly TutorialRestrictionInfo[] INFO =
        {
            new TutorialRestrictionInfo(LocID.Count, new EffectStats() { ShotDisable = EffectStat.Enabled }),
            new TutorialRestrictionInfo(LocID.Count, new EffectStats() { SlowmoDisable = EffectStat.Enabled }),
            new TutorialRestrictionInfo(LocID.Count, new EffectStats() { HookDisable = EffectStat.Enabled })
        };
    }
}
