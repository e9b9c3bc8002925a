/*
 * Enumerates relics: thirty normal relics in three tiers of ten, then achievement relics, then a
 * None sentinel. Count shares None's value, so it equals the number of real relics.
 */
using Microsoft.Xna.Framework;
using System.ComponentModel;
using Paris.Game.Data;

namespace Paris.Game.Data
{
    public enum RelicType
    {
        // Relic normal
        RelicCommon01,
        RelicCommon02,
        RelicCommon03,
        RelicCommon04,
        RelicCommon05,
        RelicCommon06,
        RelicCommon07,
        RelicCommon08,
        RelicCommon09,
        RelicCommon10,

        /// <summary>
        /// Uncommon relics occupy values 10 to 19, after the common ones at 0 to 9, so each tier
        /// starts at a multiple of ten.
        /// </summary>
        RelicUncommon01,
        RelicUncommon02,
        RelicUncommon03,
        RelicUncommon04,
        RelicUncommon05,
        RelicUncommon06,
        RelicUncommon07,
        RelicUncommon08,
        RelicUncommon09,
        RelicUncommon10,

        /// <summary>
        /// Rare relics hold values 20 to 29.
        /// </summary>
        RelicRare01,
        RelicRare02,
        RelicRare03,
        RelicRare04,
        RelicRare05,
        RelicRare06,
        RelicRare07,
        RelicRare08,
        RelicRare09,
        RelicRare10,

        // Achievement
        AchievementReachLevel10,
        AchievementReachLevel25,
        AchievementReachLevel50,
        AchievementShipDestroyer,
        AchievementBountyADefeated,
        AchievementBountyAHighScore1,
        AchievementBountyAHighScore2,
        AchievementBountyABestTime1,
        AchievementBountyABestTime2,
        AchievementBountyBDefeated,
        AchievementBountyBHighScore1,
        AchievementBountyBHighScore2,
        AchievementBountyBBestTime1,
        AchievementBountyBBestTime2,
        AchievementBountyCDefeated,
        AchievementBountyCHighScore1,
        AchievementBountyCHighScore2,
        AchievementBountyCBestTime1,
        AchievementBountyCBestTime2,
        /// <summary>
        /// Bounty D has two defeat entries where bounties A to C have one, so its group holds six
        /// members instead of five.
        /// </summary>
        AchievementBountyDDefeatedWrongWay,
        AchievementBountyDDefeatedRightWay,
        AchievementBountyDHighScore1,
        AchievementBountyDHighScore2,
        AchievementBountyDBestTime1,
        AchievementBountyDBestTime2,
        AchievementHardcoreBountiesDefeated,
        AchievementAllRelics,
        AchievementAllLore,
        AchievementAllPerks,
        AchievementAllBlackMarket,
        AchievementInfiteRunHighScore1,
        AchievementInfiteRunHighScore2,
        AchievementInfiteRunHighScore3,
        AchievementGhostCaptainDefeated,
        AchievementGhostSquidDefeated,
        AchievementGhostLeoLeaDefeated,
        AchievementAllAchievements,

        None,

        /// <summary>
        /// Count equals None's value of 67. It is hidden from property grids.
        /// </summary>
        [Browsable(false)]
        Count = None
    }
}
