/*
 * Enumerates worm animation clips; each tail clip pairs a plain member with a 90 variant directly
 * after it.
 */
namespace Paris.AnimationData
{
    public enum Sp_worm01AnimList
    {
        WormBodysphere,
        WormBodysphereExplodeDown,
        WormBodysphereExplodeUp,
        WormHead,
        WormHeadHurt,
        WormTail,
        WormTail90,
        WormTailAttack,
        WormTailAttack90,
        WormTailPreattack,
        WormTailPreattack90
    }
}
