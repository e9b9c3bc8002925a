/*
 * Lists three tutorial restrictions, each disabling one action; Count is 3.
 */
namespace Paris.Game.Data
{
    public enum TutorialRestrictionType
    {
        ShotDisable,
        SlowmoDisable,
        HookDisable,

        Count
    }
}
