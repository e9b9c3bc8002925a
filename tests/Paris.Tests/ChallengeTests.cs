/*
 * Checks that GameInfo reads the daily and weekly challenge seeds over HTTP and that challenge
 * runs are built from them. FetchSeeds starts a loopback HttpListener on a background thread and
 * points the static GameInfo.RANDOM_URL at it. It then polls UpdateChallengeInfo until
 * ChallengesSeedValid holds, restores the address and stops the server, which ends the serving
 * thread. The static requested list gathers every path served across the class's tests, so the
 * asserts check only that a path is present, not how often. Both tests share GameInfo.Singleton
 * with the other classes of the "Game" collection, which xUnit runs one at a time.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Paris.Engine.System.Leaderboards;
using Paris.Game;
using Paris.Game.Actor.Pickups;
using Paris.Game.Data;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// The daily and weekly challenges: their seeds, served by a small HTTP server on this machine
	/// and fetched by GameInfo, and the runs made from them.
	/// </summary>
	[Collection("Game")]
	public class ChallengeTests
	{
		/// <summary>
		/// The bodies the server returns for the daily and weekly files; the tests expect GameInfo
		/// to report exactly these values.
		/// </summary>
		private const int DAILY_SEED = 1234;
		private const int WEEKLY_SEED = 5678;

		private readonly GameInfo info = GameInfo.Singleton;
		/// <summary>
		/// Written by the serving thread and read by the test thread, hence the lock around Add.
		/// </summary>
		private static readonly List<string> requested = new List<string>();

		public ChallengeTests()
		{
			GameData.Load();
		}

		/// <summary>
		/// Serves the seed files on a free localhost port while GameInfo fetches them.
		/// </summary>
		private void FetchSeeds()
		{
			// Binding port 0 lets the OS pick an unused port; it is read back and released so
			// HttpListener can take it.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			HttpListener server = new HttpListener();
			server.Prefixes.Add(string.Format("http://localhost:{0}/Random/", port));
			server.Start();
			Thread serving = new Thread(() =>
			{
				try
				{
					while (true)
					{
						// Blocks until a request arrives; server.Stop makes it throw, and the
						// catch below ends the loop.
						HttpListenerContext context = server.GetContext();
						string path = context.Request.Url.AbsolutePath;
						lock (requested)
						{
							requested.Add(path);
						}
						// Any path other than the two seed files gets an empty body, which the
						// next lines answer with 404.
						string body = path.EndsWith(GameInfo.DAILY_FILE) ? DAILY_SEED.ToString() : path.EndsWith(GameInfo.WEEKLY_FILE) ? WEEKLY_SEED.ToString() : string.Empty;
						byte[] bytes = Encoding.ASCII.GetBytes(body);
						context.Response.StatusCode = body.Length > 0 ? 200 : 404;
						context.Response.OutputStream.Write(bytes, 0, bytes.Length);
						context.Response.Close();
					}
				}
				catch (Exception)
				{
					// The server was stopped.
				}
			});
			serving.IsBackground = true;
			serving.Start();

			string address = GameInfo.RANDOM_URL;
			GameInfo.RANDOM_URL = string.Format("http://localhost:{0}/Random/", port);
			try
			{
				// A fetch still running from an earlier call is waited out.
				DateTime until = DateTime.Now.AddSeconds(20);
				// Polls about every 20 ms; after 20 seconds it gives up without failing, leaving
				// the seed asserts to report the missing values.
				while (!info.ChallengesSeedValid && DateTime.Now < until)
				{
					info.UpdateChallengeInfo();
					Thread.Sleep(20);
				}
			}
			finally
			{
				GameInfo.RANDOM_URL = address;
				server.Stop();
			}
		}

		[Fact]
		public void SeedsAreFetchedFromTheSeedServerAndTheChallengeBoardsNamedForToday()
		{
			FetchSeeds();

			Assert.Equal(DAILY_SEED, info.Daily);
			Assert.Equal(WEEKLY_SEED, info.Weekly);
			Assert.Contains("/Random/" + GameInfo.DAILY_FILE, requested);
			Assert.Contains("/Random/" + GameInfo.WEEKLY_FILE, requested);
			DateTime now = DateTime.UtcNow;
			int board = BountyData.BOUNTIES[(int)BountyTypes.Daily].GetLeaderboard(false, LeaderboardData.LeaderboardType.HighScore);
			Assert.Equal(string.Format("Daily{0}_{1}_HighScore", now.DayOfYear, now.Year % 10), ((Leaderboard)LeaderboardManagerBase.Singleton.Leaderboards[board]).Key);
		}

		[Fact]
		public void ChallengeRunsAreMadeFromTheSeedAndLeaveTheSavedDropsAlone()
		{
			FetchSeeds();
			info.RestartRun();
			info.IsHardcore = false;

			info.ResetBounty(BountyTypes.Daily);
			info.CreateCurrentMissions();
			Assert.Equal(DAILY_SEED, info.RunProgression.RunSeed);
			Assert.False(DropManager.Singleton.DropSavingEnabled);
			Assert.InRange(info.RunDifficulty, 1, 7);
			Mission first = Assert.Single(info.RunProgression.CurrentMissions);

			info.ResetBounty(BountyTypes.Daily);
			info.CreateCurrentMissions();
			Mission again = Assert.Single(info.RunProgression.CurrentMissions);
			Assert.Equal(first.Info.Type, again.Info.Type);
			Assert.Equal(first.Variants, again.Variants);
			Assert.Equal(first.Difficulty, again.Difficulty);
			Assert.Equal(first.LevelSeed, again.LevelSeed);

			info.ResetBounty(BountyTypes.Weekly);
			Assert.Equal(WEEKLY_SEED, info.RunProgression.RunSeed);

			info.ResetBounty(BountyTypes.BountyA);
			Assert.True(DropManager.Singleton.DropSavingEnabled);
		}
	}
}
