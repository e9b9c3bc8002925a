/*
 * Enumerates subweapon UI clips; SwEmpty and SwDisabled follow HudBombIdle at values 7 and 8.
 */
namespace Paris.AnimationData
{
    public enum SubweaponAnimList
    {
        SwBombUi,
        SwBuddyUi,
        SwEmpUi,
        SwInvincibilityUi,
        SwLuckUi,
        SwRageUi,
        HudBombIdle,
        SwEmpty,
        SwDisabled
    }
}
