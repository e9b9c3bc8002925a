using Paris.Engine.System.Leaderboards;
using Paris.Game.Data;

namespace Paris.Game
{
	/// <summary>
	/// A board of the game, known to the leaderboard service by its key. The daily and weekly
	/// boards are renamed in place when the day or week changes.
	/// </summary>
	public class Leaderboard : LeaderboardBase
	{
		public Leaderboard(int name, string key, LeaderboardData.SortMethod sortMode, LeaderboardBase.DisplayType displayType)
		{
			Name = name;
			Key = key;
			SortMode = sortMode;
			Display = displayType;
		}

		/// <summary>
		/// LocID of the board's title.
		/// </summary>
		public int Name { get; private set; }

		public string Key { get; set; }

		public LeaderboardData.SortMethod SortMode { get; private set; }
	}
}
