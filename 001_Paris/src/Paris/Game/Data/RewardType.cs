/*
 * Enumerates every reward, with None as a sentinel at value 51. Count shares None's value, so it
 * equals the number of real rewards.
 */
using Microsoft.Xna.Framework;
using System.ComponentModel;

namespace Paris.Game.Data
{
    public enum RewardType
    {
        AimLock,
        SubBuddies,
        SubHelmet,
        SubEMP,
        MaxPP2_1,
        MaxPP2_2,
        MaxPP2_3,
        /// <summary>
        /// The MaxPP suffixes run from 1 to 9 across both groups, continuing from MaxPP2_3 into
        /// MaxPP1_4.
        /// </summary>
        MaxPP1_4,
        MaxPP1_5,
        MaxPP1_6,
        MaxPP1_7,
        MaxPP1_8,
        MaxPP1_9,
        MaxHP_1,
        MaxHP_2,
        MaxHP_3,
        MaxHP_4,
        MaxHP_5,
        MaxHP_6,
        MaxHP_7,
        MaxHP_8,
        MaxHP_9,
        MaxHP_10,
        XPPlayerLevel,
        XPBlackMarketItem,
        XPRelic,
        XP10_1,
        XP10_2,
        XP10_3,
        XP10_4,
        XP10_5,
        XP20_1,
        XP20_2,
        BattleRewardPerfect,
        BattleRewardSpeed,
        ChainHook,
        BlasmaPistol,
        ChronoBelt,
        Bomb,
        Compass,
        HardcoreBasic,
        HardcoreMines,
        HardcoreWarship,
        HardcoreDesert,
        HardcoreInfinite,
        GhostCaptain,
        GhostLeoLea,
        GhostSquid,
        EndGameTrophy1,
        EndGameTrophy2,
        Tribute,

        None,

        [Browsable(false)]
        Count = None
    }
}
