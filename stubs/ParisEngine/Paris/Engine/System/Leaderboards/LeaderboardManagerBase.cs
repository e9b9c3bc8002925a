// Engine stand-in: LeaderboardManagerBase, the leaderboards and the scores posted to them, kept on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using Paris.Engine.System.Networking;

namespace Paris.Engine.System.Leaderboards
{
	/// <summary>
	/// Holds the boards by index and every score posted to any board key, under the name of the
	/// user who posted it. With a ScoresFile set, the scores are read from it on first use and each new
	/// score is added to it, one "key, name, value" line each, tab-separated.
	/// </summary>
	public class LeaderboardManagerBase
	{
		public const int INVALID_LEADERBOARD = -1;
		public const int FILTER_COUNT = 3;

		/// <summary>
		/// Which rows a query asks for. The value indexes a board's HighScores, UserPositions and
		/// LastRefreshs.
		/// </summary>
		public enum FilterType
		{
			AroundUser = 0,
			AroundTop = 1,
			Friends = 2,

			SURROUNDING = AroundUser,
			LocalAroundUser = AroundUser,
			Both = AroundUser,
			Global = AroundTop,
		}

		private static LeaderboardManagerBase singleton;

		private List<LeaderboardBase> leaderboards = new List<LeaderboardBase>();
		private Dictionary<string, List<KeyValuePair<string, int>>> scores;
		private FilterType currentFilter;

		public static LeaderboardManagerBase Singleton
		{
			get
			{
				if (singleton == null)
				{
					singleton = new LeaderboardManagerBase();
				}
				return singleton;
			}
		}

		public LeaderboardManagerBase()
		{
			Username = Environment.UserName;
		}

		/// <summary>
		/// The file the scores are kept in; in memory only when null.
		/// </summary>
		public string ScoresFile { get; set; }

		public List<LeaderboardBase> Leaderboards
		{
			get { return leaderboards; }
		}

		/// <summary>
		/// The name scores are posted under.
		/// </summary>
		public string Username { get; set; }

		/// <summary>
		/// The filter Refresh asks for; stepping past the last one wraps to the first.
		/// </summary>
		public FilterType CurrentFilter
		{
			get { return currentFilter; }
			set { currentFilter = (FilterType)(((int)value % FILTER_COUNT + FILTER_COUNT) % FILTER_COUNT); }
		}

		public bool LeaderboardImplemented
		{
			get { return true; }
		}

		/// <summary>
		/// The boards are on this machine, so they are always reachable.
		/// </summary>
		public bool HasNetworkConnection
		{
			get { return true; }
		}

		public bool HasError { get; set; }

		public ParisNetworkErrorMessage ErrorMessage { get; set; }

		public void Add(LeaderboardBase leaderboard)
		{
			leaderboards.Add(leaderboard);
		}

		/// <summary>
		/// Asks every board for the current filter.
		/// </summary>
		public void Refresh()
		{
			foreach (LeaderboardBase leaderboard in leaderboards)
			{
				leaderboard.QueueQuery(new LeaderboardBase.QueryInfo(CurrentFilter));
			}
		}

		/// <summary>
		/// The scores posted to a board key, as name and value, in posting order.
		/// </summary>
		public List<KeyValuePair<string, int>> Scores(string key)
		{
			LoadScores();
			List<KeyValuePair<string, int>> list;
			return scores.TryGetValue(key ?? string.Empty, out list) ? list : new List<KeyValuePair<string, int>>();
		}

		public void Post(string key, string name, int value)
		{
			LoadScores();
			key = key ?? string.Empty;
			List<KeyValuePair<string, int>> list;
			if (!scores.TryGetValue(key, out list))
			{
				list = new List<KeyValuePair<string, int>>();
				scores[key] = list;
			}
			list.Add(new KeyValuePair<string, int>(name, value));

			if (ScoresFile != null)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(ScoresFile)));
				File.AppendAllText(ScoresFile, string.Format("{0}\t{1}\t{2}\n", key, name.Replace('\t', ' '), value));
			}
		}

		private void LoadScores()
		{
			if (scores != null)
			{
				return;
			}

			scores = new Dictionary<string, List<KeyValuePair<string, int>>>();
			if (ScoresFile == null || !File.Exists(ScoresFile))
			{
				return;
			}

			foreach (string line in File.ReadAllLines(ScoresFile))
			{
				string[] cells = line.Split('\t');
				int value;
				if (cells.Length == 3 && int.TryParse(cells[2], out value))
				{
					List<KeyValuePair<string, int>> list;
					if (!scores.TryGetValue(cells[0], out list))
					{
						list = new List<KeyValuePair<string, int>>();
						scores[cells[0]] = list;
					}
					list.Add(new KeyValuePair<string, int>(cells[1], value));
				}
			}
		}
	}
}
