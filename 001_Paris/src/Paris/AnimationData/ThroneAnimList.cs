/*
 * Throne animation clips: DevilskullIdle is 0 and DevilskullDeath is 1.
 */
namespace Paris.AnimationData
{
    public enum ThroneAnimList
    {
        DevilskullIdle,
        DevilskullDeath
    }
}
