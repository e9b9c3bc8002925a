/*
 * Enumerates shaman animation clips; ShamanLongPreAttack2 is declared last, so its value is 6.
 */
namespace Paris.AnimationData
{
    public enum Sp_shaman01AnimList
    {
        ShamanAfterAttack,
        ShamanAttack,
        ShamanIdle,
        ShamanLongPreAttack,
        ShamanShortPreAttack,
        ShamanTurn,
        ShamanLongPreAttack2
    }
}
