/*
 * Enumerates the variants a mission can have, with None closing the list as a sentinel. Values are
 * positional, so inserting a member before None shifts None, Count and every member after it.
 */
using System.ComponentModel;

namespace Paris.Game.Data
{
    public enum MissionVariant
    {
        AntiRadar,

        Extreme,

        Tough,

        Library,
        
        Lockdown,

        Market,

        Maze,

        Alert,

        Alert_2,

        RedAlert,

        Loaded,

        Armed,

        Treasure,

        Treasure_1,

        Weird,

        RelicShop,

        Rich,

        Richer,

        Trapped,

        HighSecurity,

        HurtMePlenty,

        AreYouTuffENuff,

        LowGravity,

        Hyper,

        Infested,

        Lazerific,

        Whiplash,

        Spikeful,

        SmallElite,

        NormalElite,

        FullElite,

        Creepy,

        Amplified,

        DevilWager,

        Heavy,

        Leak,

        Poisoned,

        Tipsman,

        Fog,

        Dizzy,

        Cursed,

        CheapItemsOnly,

        ExecutionerRoom,

        BountyFoodBonus,

        SecondBountyFoodBonus,

        ExtraFoodBonus,

        FreeFoodRoom,

        ShopHealRoom,

        GamblingRoom,

        SecretStash,

        ReduceShopPriceFirstBounty,

        BridgeCards,

        LessTreasure,

        /// <summary>
        /// GhostShip is the last real variant, at value 53.
        /// </summary>
        GhostShip,

        // Internal stuff

        None,

        /// <summary>
        /// Count equals None's value of 54, which is the number of variants listed above it. It is
        /// hidden from property grids.
        /// </summary>
        [Browsable(false)]
        Count = None,
    }
}
