// Engine stand-in: LeaderboardBase, a leaderboard kept on this machine: posted scores, ranked.
using System;
using System.Collections.Generic;

namespace Paris.Engine.System.Leaderboards
{
	/// <summary>
	/// One board, named by Key. The scores posted to it are kept by the LeaderboardManagerBase;
	/// a query answers at once from them, filling HighScores, UserPositions and LastRefreshs for its
	/// filter and for AroundUser. Ranks start at 1; a user position of 0 means the user has no
	/// score on the board.
	/// </summary>
	public class LeaderboardBase
	{
		public const int PAGE_SIZE = 10;

		/// <summary>
		/// How a value reads: a number where more is better, or a time where less is better.
		/// </summary>
		public enum DisplayType
		{
			Score,
			Time,
			MILLISECONDS,

			BIGGEST = Score,
			Integer = Score,
			SimpleMax = Score,
			Default = Score,
			SMALLEST = Time,
		}

		public enum SortMode
		{
			Descending,
			Ascending,
		}

		public class HighScoreInfo
		{
			public string name;

			/// <summary>
			/// The name without '|', which starts a markup code in dialog text.
			/// </summary>
			public string escapedName;
			public int value;
			public int rank;

			public HighScoreInfo(string name, int value, int rank)
			{
				this.name = name;
				this.escapedName = name.Replace("|", string.Empty);
				this.value = value;
				this.rank = rank;
			}
		}

		public class QueryInfo
		{
			public LeaderboardManagerBase.FilterType Filter;

			public QueryInfo(LeaderboardManagerBase.FilterType filter)
			{
				Filter = filter;
			}
		}

		private readonly SortMode sortMode;

		public LeaderboardBase(int name, string key, SortMode sortMode, DisplayType display)
		{
			Name = name;
			Key = key;
			this.sortMode = sortMode;
			Display = display;
			MinRange = -3;
			MaxRange = 3;

			int filters = LeaderboardManagerBase.FILTER_COUNT;
			HighScores = new List<List<HighScoreInfo>>();
			for (int i = 0; i < filters; i++)
			{
				HighScores.Add(new List<HighScoreInfo>());
			}
			UserPositions = new int[filters];
			LastRefreshs = new DateTime[filters];
		}

		/// <summary>
		/// The board's string id.
		/// </summary>
		public int Name { get; private set; }

		public string Key { get; set; }

		public DisplayType Display { get; private set; }

		/// <summary>
		/// The last answer of each filter.
		/// </summary>
		public List<List<HighScoreInfo>> HighScores { get; private set; }

		public int[] UserPositions { get; private set; }

		/// <summary>
		/// When each filter was last answered; DateTime.MinValue before that.
		/// </summary>
		public DateTime[] LastRefreshs { get; private set; }

		/// <summary>
		/// The rows around the user's rank that an AroundUser query gives.
		/// </summary>
		public int MinRange { get; set; }

		public int MaxRange { get; set; }

		/// <summary>
		/// A query is being answered; queries here answer at once.
		/// </summary>
		public bool Refreshing { get; private set; }

		/// <summary>
		/// A query is waiting; queries here answer at once.
		/// </summary>
		public bool NeedsRefresh { get; private set; }

		public LeaderboardManagerBase.FilterType FetchType { get; private set; }

		/// <summary>
		/// The rank of the first row of the last answer.
		/// </summary>
		public int FetchedBaseRank { get; private set; }

		public bool HasNextPage
		{
			get { return FetchedBaseRank + HighScores[(int)FetchType].Count <= Ranked().Count; }
		}

		public bool HasPreviousPage
		{
			get { return FetchedBaseRank > 1; }
		}

		public void PostScore(int value)
		{
			LeaderboardManagerBase.Singleton.Post(Key, LeaderboardManagerBase.Singleton.Username, value);
		}

		public void QueueQuery(QueryInfo info)
		{
			List<HighScoreInfo> ranked = Ranked();
			string user = LeaderboardManagerBase.Singleton.Username;
			HighScoreInfo best = ranked.Find(s => s.name == user);
			int userRank = best != null ? best.rank : 0;

			// Every query also answers the rows around the user, where the title screen reads the
			// user's own rank and value and how old its boards are, whatever filter it asked for.
			List<HighScoreInfo> rows = userRank == 0 ? new List<HighScoreInfo>() : ranked.FindAll(s => s.rank >= userRank + MinRange && s.rank <= userRank + MaxRange);
			Answer(LeaderboardManagerBase.FilterType.AroundUser, rows, userRank);
			switch (info.Filter)
			{
				case LeaderboardManagerBase.FilterType.AroundUser:
					break;
				case LeaderboardManagerBase.FilterType.Friends:
					rows = ranked.FindAll(s => s.name == user);
					break;
				default:
					rows = ranked.GetRange(0, Math.Min(PAGE_SIZE, ranked.Count));
					break;
			}

			Answer(info.Filter, rows, userRank);
		}

		/// <summary>
		/// Answers the next PAGE_SIZE ranks of the top list.
		/// </summary>
		public void GetNextPage()
		{
			List<HighScoreInfo> ranked = Ranked();
			int start = Math.Min(FetchedBaseRank - 1 + HighScores[(int)FetchType].Count, ranked.Count);
			HighScoreInfo best = ranked.Find(s => s.name == LeaderboardManagerBase.Singleton.Username);
			Answer(LeaderboardManagerBase.FilterType.AroundTop, ranked.GetRange(start, Math.Min(PAGE_SIZE, ranked.Count - start)), best != null ? best.rank : 0);
		}

		private void Answer(LeaderboardManagerBase.FilterType filter, List<HighScoreInfo> rows, int userRank)
		{
			HighScores[(int)filter] = rows;
			UserPositions[(int)filter] = userRank;
			LastRefreshs[(int)filter] = DateTime.Now;
			FetchType = filter;
			FetchedBaseRank = rows.Count > 0 ? rows[0].rank : 1;
		}

		/// <summary>
		/// Every score posted to the board, best first; equal values keep posting order.
		/// </summary>
		private List<HighScoreInfo> Ranked()
		{
			List<KeyValuePair<string, int>> scores = new List<KeyValuePair<string, int>>(LeaderboardManagerBase.Singleton.Scores(Key));
			int direction = sortMode == SortMode.Ascending ? 1 : -1;
			List<int> order = new List<int>();
			for (int i = 0; i < scores.Count; i++)
			{
				order.Add(i);
			}
			order.Sort((a, b) => scores[a].Value != scores[b].Value ? direction * scores[a].Value.CompareTo(scores[b].Value) : a.CompareTo(b));

			List<HighScoreInfo> ranked = new List<HighScoreInfo>();
			foreach (int i in order)
			{
				ranked.Add(new HighScoreInfo(scores[i].Key, scores[i].Value, ranked.Count + 1));
			}
			return ranked;
		}
	}
}
