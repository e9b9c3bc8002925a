/*
 * Lists the four lock and activation states a perk can be in.
 */
using Microsoft.Xna.Framework;

namespace Paris.Game.Data
{
    public enum PerkLockState
    {
        Hidden,
        UnlockedInactive,
        JustUnlockedInactive,
        UnlockedActive
    }
}
