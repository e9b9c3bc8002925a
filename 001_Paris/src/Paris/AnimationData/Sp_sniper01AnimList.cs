/*
 * Enumerates sniper animation clips; the attack and preattack angles take values 0–2 and 4–6.
 */
namespace Paris.AnimationData
{
    public enum Sp_sniper01AnimList
    {
        SniperAttack045,
        SniperAttack090,
        SniperAttack135,
        SniperIdle,
        SniperPreattack045,
        SniperPreattack090,
        SniperPreattack135,
        SniperTurn
    }
}
