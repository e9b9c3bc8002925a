
/*
 * An effect with a fixed name and a unique slot, whose stats and rewarded unlock category are set
 * from outside.
 */
namespace Paris.Game.Data
{
    /// <summary>
    /// DEMO's weird item and perk.
    /// </summary>
    public class DemoHackEffectInfo : IEffectWithUnlockInfo, IEffectInfo
    {
        public LocID Name { get { return LocID.mnuConfirm; } }
        public EffectSlot Slot { get { return EffectSlot.UniqueSlot; } }
        public EffectStats Stats { get; set; }
        public EffectUnlockCategory UnlockRewarded { get; set; }
    }
}
