using Paris.Engine.System.Leaderboards;

namespace Paris.Game.Data
{
    /// <summary>
    /// The two boards each bounty can have. LEADERBOADS is indexed by LeaderboardType, and so are
    /// BountyInfo.Leaderboards and HardcoreLeaderboards.
    /// </summary>
    public static class LeaderboardData
    {
        public enum LeaderboardType
        {
            BestTime,
            HighScore,
        }

        public class LeaderboardInfo
        {
            public LocID Name;
            /// <summary>
            /// Suffix of the board's key; the bounty or the day gives the rest.
            /// </summary>
            public string Key;
            public LeaderboardBase.SortMode SortMode;
            public LeaderboardBase.DisplayType DisplayType;
        }

        public const int LEADERBOADS_COUNT = 2;

        public static readonly LeaderboardInfo[] LEADERBOADS = new LeaderboardInfo[LEADERBOADS_COUNT]
        {
            new LeaderboardInfo { Name = LocID.mnuBestTime, Key = "BestTime", SortMode = LeaderboardBase.SortMode.Ascending, DisplayType = LeaderboardBase.DisplayType.Time },
            new LeaderboardInfo { Name = LocID.mnuBestScore, Key = "HighScore", SortMode = LeaderboardBase.SortMode.Descending, DisplayType = LeaderboardBase.DisplayType.Score },
        };
    }
}
