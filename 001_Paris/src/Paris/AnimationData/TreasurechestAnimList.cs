/*
 * Enumerates treasure chest animation clips by implicit ordinal; the first seventeen are grouped
 * by chest kind, and the closing, boss and ghost clips follow.
 */
namespace Paris.AnimationData
{
    public enum TreasurechestAnimList
    {
        LargeIdle,
        LargeOpen,
        LargeOpening,
        MediumBounce,
        MediumFalling,
        MediumIdle,
        MediumOpen,
        MediumOpening,
        PouchIdle,
        SmallAppear,
        SmallBounce,
        SmallIdle,
        SmallOpen,
        SmallOpening,
        TresuremetalchestSmallIdle,
        TresuremetalchestSmallOpen,
        TresuremetalchestSmallOpening,
        /// <summary>
        /// LargeClosing is 17, apart from the other Large clips at 0 to 2; the Boss clips take
        /// values 18 to 21.
        /// </summary>
        LargeClosing,
        BossClosing,
        BossIdle,
        BossOpen,
        BossOpening,
        GhostexplosionMediumchest
    }
}
