/*
 * Holds the results of one run for the results screen: outcome, bounty, experience and level
 * before and after, credits, score, time and treasure items to show. Reset returns every value to
 * its starting state and clears the treasure list and modifier array in place, so the same
 * instances are reused from one run to the next.
 */
using System;
using System.Collections.Generic;
using Paris.Game.Data;

namespace Paris.Game
{
    public class ResultsInfo
    {
        public ResultsInfo() {
        }
        
        public GameInfo.GameCondition Outcome = GameInfo.GameCondition.None;

        public List<TreasureDisplayItem> TreasureDisplayItems = new List<TreasureDisplayItem>();

        public BountyTypes BountyType;

        /// <summary>
        /// Nine score modifiers; Reset zeroes them without allocating a new array.
        /// </summary>
        public int[] ScoringStatScoreModifiers = new int[9];

        public int StartExperience = 0;
        public int StartLevel = 0;
        public int EndExperience = 0;
        public int EndLevel = 0;

        public int CreditsCollected = 0;
        public int CreditExperienceBonus = 0;
        public int ExtraExperience = 0;
        public int TotalExperience = 0;

        public int TotalScore = 0;

        public int BountiesDefeated = 0;
        public bool BountyDefeatedForFirstTime = false;
        
        public TimeSpan TotalTime = TimeSpan.Zero;

        public void Reset()
        {
            this.Outcome = GameInfo.GameCondition.None;
            this.BountyType = BountyTypes.None;
            this.StartExperience = 0;
            this.StartLevel = 0;
            this.EndExperience = 0;
            this.EndLevel = 0;
            this.CreditsCollected = 0;
            this.CreditExperienceBonus = 0;
            this.ExtraExperience = 0;
            this.TotalExperience = 0;
            this.TotalScore = 0;
            this.BountiesDefeated = 0;
            this.BountyDefeatedForFirstTime = false;

            this.TotalTime = TimeSpan.Zero;
            this.TreasureDisplayItems.Clear();

            Array.Clear(this.ScoringStatScoreModifiers, 0, this.ScoringStatScoreModifiers.Length);
        }
    }
}
