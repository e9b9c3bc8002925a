/*
 * Checks the destination choices GameInfo builds as a run advances. StartRun resets the run and
 * bounty and creates the first choices; CompleteMission then moves on to the next group. Choices
 * are compared through Shown, their variant counts without the forced variants, so two choices
 * that differ only in forced variants count as equal. IsCursed finds any curse variant present.
 */
using System.Collections.Generic;
using System.Linq;
using Paris.Game;
using Paris.Game.Data;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// The destination choices a run offers, as GameInfo makes them.
	/// </summary>
	[Collection("Game")]
	public class DestinationTests
	{
		private readonly GameInfo info = GameInfo.Singleton;

		public DestinationTests()
		{
			GameData.Load();
		}

		/// <summary>
		/// Hardcore is cleared before ResetBounty so a flag left by an earlier test is not in play
		/// when the bounty is set.
		/// </summary>
		private void StartRun(BountyTypes bounty)
		{
			info.RestartRun();
			info.IsHardcore = false;
			info.ResetBounty(bounty);
			info.CreateCurrentMissions();
		}

		/// <summary>
		/// How many times the mission has each variant that is shown, curses included.
		/// </summary>
		private static int[] Shown(Mission mission)
		{
			// The result is indexed by position among non-forced variants; with five variants
			// where variant 1 is forced, counts [a,b,c,d,e] become [a,c,d,e].
			return Enumerable.Range(0, mission.Variants.Length).Where(i => !GameData.FORCED_VARIANTS.Contains((MissionVariant)i)).Select(i => mission.Variants[i]).ToArray();
		}

		private static bool IsCursed(Mission mission)
		{
			return Enumerable.Range(0, mission.Variants.Length).Any(i => GameData.IsCurse(i) && mission.Variants[i] > 0);
		}

		private static void AssertDistinct(List<Mission> choices)
		{
			for (int a = 0; a < choices.Count; a++)
			{
				for (int b = a + 1; b < choices.Count; b++)
				{
					// xUnit compares the int arrays element by element.
					Assert.NotEqual(Shown(choices[a]), Shown(choices[b]));
				}
			}
		}

		[Fact]
		public void ChoicesAreDistinctFollowTheRaritySplitAndAreCursedFromTheSecondMission()
		{
			int[] rarities = new int[3];
			// The loop gathers the variants of 1,200 missions (200 runs, two groups of three each)
			// for the rarity check below.
			for (int run = 0; run < 200; run++)
			{
				StartRun(BountyTypes.BountyB);
				List<Mission> first = info.RunProgression.CurrentMissions;
				Assert.Equal(3, first.Count);
				Assert.All(first, m => Assert.Equal(0, m.MissionGroupIndex));
				Assert.All(first, m => Assert.Equal(1, m.Variants[(int)MissionVariant.BridgeCards]));
				Assert.All(first, m => Assert.Equal(1, m.Variants[(int)MissionVariant.Rich]));
				Assert.DoesNotContain(first, IsCursed);
				AssertDistinct(first);

				info.CompleteMission();
				List<Mission> second = info.RunProgression.CurrentMissions;
				Assert.Equal(3, second.Count);
				Assert.All(second, m => Assert.Equal(1, m.MissionGroupIndex));
				Assert.All(second, m => Assert.Equal(0, m.Variants[(int)MissionVariant.BridgeCards]));
				Assert.All(second, m => Assert.Equal(1, m.Variants[(int)MissionVariant.LessTreasure]));
				Assert.Single(second, IsCursed);
				AssertDistinct(second);

				foreach (Mission mission in first.Concat(second))
				{
					for (int i = 0; i < mission.Variants.Length; i++)
					{
						if (GameData.RarityOf(i) != DropRarity.None)
						{
							// Variants whose rarity is None are not tallied, so the shares below
							// are over rated variants only.
							rarities[(int)GameData.RarityOf(i)] += mission.Variants[i];
						}
					}
				}
			}

			// 15 % rare, 36 % uncommon, 49 % common.
			double total = rarities.Sum();
			// Each bound is the expected share give or take a margin: 0.15 ± 0.06, 0.36 ± 0.07 and
			// 0.49 ± 0.07.
			Assert.InRange(rarities[(int)DropRarity.Rare] / total, 0.09, 0.21);
			Assert.InRange(rarities[(int)DropRarity.Uncommon] / total, 0.29, 0.43);
			Assert.InRange(rarities[(int)DropRarity.Common] / total, 0.42, 0.56);
		}

		[Theory]
		[InlineData(30, true)]
		[InlineData(31, false)]
		public void DesertIsOfferedAfterTheSecondMissionOnlyWithLittleDamageTaken(int damageTaken, bool offered)
		{
			StartRun(BountyTypes.BountyA);
			info.CompleteMission();
			// Damage taken is set between the two completions, so the second completion sees it:
			// 30 still offers the desert, 31 does not.
			info.ScoringStat[1] = damageTaken;
			info.CompleteMission();

			Assert.Equal(offered, info.RunProgression.CurrentMissions.Exists(m => m.Info.Type == MissionTypes.DesertLevel));
		}

		[Theory]
		[InlineData(BountyTypes.BountyB, 3, true)]
		[InlineData(BountyTypes.BountyB, 2, false)]
		[InlineData(BountyTypes.BountyA, 3, false)]
		public void GhostShipReplacesTheChoicesAfterThreeCursesOnBountiesThatHaveOne(BountyTypes bounty, int curses, bool ghostShip)
		{
			StartRun(bounty);
			info.RunProgression.CursesApplied = curses;
			info.CompleteMission();
			// The ghost ship is not offered after the first completion, even with the curses
			// already set.
			Assert.DoesNotContain(info.RunProgression.CurrentMissions, m => m.Info.Type == MissionTypes.GhostShip);
			info.CompleteMission();

			List<Mission> choices = info.RunProgression.CurrentMissions;
			Assert.Equal(ghostShip, choices.Exists(m => m.Info.Type == MissionTypes.GhostShip));
			if (ghostShip)
			{
				Mission mission = Assert.Single(choices);
				Assert.Equal(1, mission.Variants[(int)MissionVariant.GhostShip]);
				Assert.Equal(0, mission.Cores);
			}
		}
	}
}
