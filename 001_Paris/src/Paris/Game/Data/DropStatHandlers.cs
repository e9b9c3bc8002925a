/*
 * Holds seven luck functions, one per array position, and each returns 0 where the player status
 * or its stats are null. The first always gives 0. The last two also add the current mission
 * variant's luck, so they can be positive even with no player.
 */
using System;

namespace Paris.Game.Data
{
    public static class DropStatHandlers
    {
        /// <summary>
        /// Functions used to calculate luck for each drop stat type.
        /// </summary>
        public static readonly Func<PlayerStatus, int>[] HANDLERS = new Func<PlayerStatus, int>[]
            {
                (status) => 0,
                (status) => status != null && status.Stats != null ? (int)status.Stats.GoldLuck : 0,
                (status) => status != null && status.Stats != null ? (int)status.Stats.SubweaponLuck : 0,
                (status) => status != null && status.Stats != null ? (int)status.Stats.LootLuck : 0,
                (status) => status != null && status.Stats != null ? (int)status.Stats.TreasureLuck : 0,
                (status) =>
                {
                    int result = 0;

                    // Bounty bonus
                    if (status != null && status.Stats != null)
                        result += status.Stats.BountyBonusFoodLuck;
                    // The mission is checked apart from the player, so its bonus still applies
                    // when status is null. For example, a player bonus of 2 plus a mission bonus
                    // of 3 gives 5.
                    if (GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.VariantStats != null)
                        result += GameInfo.Singleton.CurrentMission.VariantStats.BountyBonusFoodLuck;

                    return result;
                },
                (status) =>
                {
                    int result = 0;

                    if (status != null && status.Stats != null)
                        result += status.Stats.ExtraFoodLuck;
                    if (GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.VariantStats != null)
                        result += GameInfo.Singleton.CurrentMission.VariantStats.ExtraFoodLuck;

                    return result;
                }
            };
    }
}
