using Paris.Engine.System.Leaderboards;

namespace Paris.Game
{
	/// <summary>
	/// A board of the game, known to the leaderboard service by its key. The daily and weekly
	/// boards are renamed in place when the day or week changes.
	/// </summary>
	public class Leaderboard : LeaderboardBase
	{
		public Leaderboard(int name, string key, SortMode sortMode, DisplayType displayType)
			: base(name, key, sortMode, displayType)
		{
		}
	}
}
