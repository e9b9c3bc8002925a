/*
 * Enumerates sentinel cannon animation clips, with implicit values counting up from 0 in
 * declaration order.
 */
namespace Paris.AnimationData
{
    public enum Sp_sentinelcannon01AnimList
    {
        SentinelCannonIdle,
        SentinelCannonAttackBody,
        /// <summary>
        /// The eight Eye members run consecutively from 2 to 9, in the order of their angle
        /// suffixes.
        /// </summary>
        SentinelCannonAttackEye000,
        SentinelCannonAttackEye045,
        SentinelCannonAttackEye090,
        SentinelCannonAttackEye135,
        SentinelCannonAttackEye180,
        SentinelCannonAttackEye225,
        SentinelCannonAttackEye280,
        SentinelCannonAttackEye325,
        SentinelCannonAttackMouthidle,
        SentinelCannonAttackMouthshot,
        SentinelCannonAttackMouthpreshot
    }
}
