/*
 * Lists the five lock and stock states a reward can be in.
 */
namespace Paris.Game.Data
{
    public enum RewardLockState
    {
        Hidden,
        Stocked,
        JustStocked,
        UnlockedInactive,
        UnlockedActive
    }
}
