/*
 * Drives the game's TitleScreen through its menus on the shared game host and checks the effects
 * on the save and on game state. Open clears the players, adds a keyboard host player holding the
 * given save, builds and inits the screen, gives it the host's controller and forces the state
 * machine into a named state. The screen's private fields, its nested state enum and its fsm are
 * reached by reflection. Input comes from GameHost.Press followed by ticks at a fixed 1/60 s, and
 * most tests wrap their body in host.Run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Menu.Control;
using Paris.Engine.Save;
using Paris.Engine.System;
using Paris.Engine.System.Leaderboards;
using Paris.Game;
using Paris.Game.Data;
using Paris.Game.HUD;
using Paris.Game.Menu;
using Paris.Game.Menu.Control;
using Paris.System.FSM;
using Paris.System.Input;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// The title screen's own rules, on the game's host: the shipped menu, a host player holding a
	/// save, and the screen put in the state under test as its transitions leave it.
	/// </summary>
	[Collection("Game")]
	public class TitleScreenTests
	{
		/// <summary>
		/// One frame at 60 frames per second; Tick and Press advance the screen by this step.
		/// </summary>
		private const float FRAME = 1f / 60f;

		/// <summary>
		/// The state enum is private to TitleScreen, so states are named as strings and parsed
		/// against this type.
		/// </summary>
		private static readonly Type STATES = typeof(TitleScreen).GetNestedType("TitleScreenStates", BindingFlags.NonPublic);

		private readonly GameHost host;

		public TitleScreenTests(GameHost host)
		{
			this.host = host;
		}

		/// <summary>
		/// The title screen, inited with the shipped menu, for a host player holding save, in state.
		/// </summary>
		private static TitleScreen Open(SaveGame save, string state)
		{
			PlayerManager.Singleton.Players.Clear();
			PlayerManager.Singleton.AddPlayer(ParisInputType.MKKeyboard).Save = save;
			GameInfo.Singleton.RestartRun();
			TitleScreen title = new TitleScreen();
			title.Init();
			// Press Start hands the host's controller to the menu and the HUD.
			typeof(TitleScreen).GetProperty("Controller", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(title, PlayerManager.Singleton.HostPlayer.Controller);
			// The state name is parsed against the private enum and passed to the machine as its
			// int value, e.g. "Perks" becomes that member's number.
			Machine(title).SetState((int)Enum.Parse(STATES, state));
			return title;
		}

		private static FSM Machine(TitleScreen title)
		{
			// The fsm field is declared on MenuBase, not TitleScreen, so it is looked up on that
			// type.
			return (FSM)typeof(MenuBase).GetField("fsm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(title);
		}

		private static T Get<T>(TitleScreen title, string name)
		{
			// Only fields declared on TitleScreen itself are found this way.
			return (T)typeof(TitleScreen).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(title);
		}

		private static void Tick(TitleScreen title, float seconds)
		{
			// Time accumulates in float steps, so Tick(title, 1f) runs about 60 frames and can run
			// one more from rounding; a span of one FRAME runs a single frame.
			for (float time = 0f; time < seconds; time += FRAME)
			{
				title.Tick(FRAME);
			}
		}

		/// <summary>
		/// Presses key for one frame of the screen, then lets it go.
		/// </summary>
		private static void Press(TitleScreen title, Keys key)
		{
			// Key down and key up each get their own frame, so the screen sees one press and one
			// release.
			GameHost.Press(key);
			title.Tick(FRAME);
			GameHost.Press();
			title.Tick(FRAME);
		}

		[Fact]
		public void APerkIsEquippedForItsPointsWithTheConfirmKeyOfThePerksScreenAndTheNextRefusedWithoutThem()
		{
			host.Run(() =>
			{
				SaveGame save = new SaveGame(0) { PerkHelpViewed = true };
				TitleScreen title = Open(save, "Perks");
				PickControl pick = Get<PickControl>(title, "perkPick");
				// Points for the first perk alone.
				GameInfo.Singleton.PlayerStatuses[0].MaxPP = 1;
				Tick(title, 1f);
				// The selected item's tag is taken as the perk index, read after a second of
				// ticks.
				int perk = (int)pick.DisplaySelectionItemTag;

				// The screen maps confirm to Space on the keyboard (Enter goes back).
				Press(title, Keys.Space);
				Press(title, Keys.Right);
				int refused = (int)pick.DisplaySelectionItemTag;
				Press(title, Keys.Space);
				Tick(title, 1f);

				Assert.Equal(PerkLockState.UnlockedActive, save.PerkState[perk]);
				Assert.NotEqual(PerkLockState.UnlockedActive, save.PerkState[refused]);
				// The spent points must equal the price of the one perk equipped.
				Assert.Equal(GameInfo.Singleton.Perks[perk].PerksPrice, save.UsedPP);
				Assert.Equal("Perks", Enum.GetName(STATES, Machine(title).CurrentState));
			});
		}

		[Fact]
		public void ALevelGainedOpensABoosterPackAfterThePerkHelpThatUnlocksALockedPerk()
		{
			host.Run(() =>
			{
				// A new save at level 2: one level not redeemed yet, the perk help not seen yet.
				SaveGame save = new SaveGame(0) { ExperienceLevel = 2 };
				// A copy taken before opening lets the test find which perk the booster pack
				// changed.
				PerkLockState[] before = (PerkLockState[])save.PerkState.Clone();
				TitleScreen title = Open(save, "Perks");
				SPHud hud = Get<SPHud>(title, "hud");

				// The help stays until confirmed, then the pack until it is mashed open.
				Tick(title, 3f);
				Assert.True(hud.InMenu);
				Press(title, Keys.Enter);
				Tick(title, 2f);
				Assert.True(save.PerkHelpViewed);
				Assert.True(hud.InMenu);
				// Five presses mash the pack open; the ticks and the last press close it.
				for (int i = 0; i < 5; i++)
				{
					Press(title, Keys.Enter);
				}
				Tick(title, 2f);
				Press(title, Keys.Enter);
				Tick(title, 2f);

				Assert.False(hud.InMenu);
				Assert.Equal(2, save.LastRedeemedPerkLevel);
				// Exactly one perk goes from Hidden to another state; Assert.Single fails if none
				// or several do.
				int perk = Assert.Single(Enumerable.Range(0, before.Length), (i) => before[i] == PerkLockState.Hidden && save.PerkState[i] != PerkLockState.Hidden);
				Assert.Contains(Get<PickControl>(title, "perkPick").Items, (item) => perk.Equals(item.Tag));
			});
		}

		/// <summary>
		/// Trace of the first row: levels 4 to 7 are four levels, level 5 gives gold, so 1 gold and
		/// 3 silver. In the third row, 4 gold and 5 silver are owed for 7 locked perks; at two
		/// perks per gold and one per silver, 3 gold fill 6 and 1 silver fills the seventh.
		/// </summary>
		[Theory]
		// Levels 4 to 7: level 5 gives a gold pack, the others a silver one.
		[InlineData(3, 7, 0, 0, 10, 1, 3)]
		// Three locked perks: one gold pack (two perks), then one silver.
		[InlineData(3, 7, 0, 0, 3, 1, 1)]
		// Packs still owed are cut to what the locked perks can fill.
		[InlineData(7, 7, 4, 5, 7, 3, 1)]
		// Nothing locked: no packs and no minigame.
		[InlineData(3, 7, 0, 0, 0, 0, 0)]
		public void LevelsGainedBecomeBoosterPacksForTheLockedPerks(int redeemed, int level, int gold, int silver, int locked, int goldAfter, int silverAfter)
		{
			host.Run(() =>
			{
				// One perk for each PerkType at a price of 1, in place of the shipped perk list
				// while the block runs.
				List<PerkInfo> perks = new List<PerkInfo>();
				for (int i = 0; i < (int)PerkType.Count; i++)
				{
					perks.Add(new PerkInfo { PerksPrice = 1 });
				}
				using (new GameLists(perks, new List<RewardInfo> { new RewardInfo() }))
				{
					SaveGame save = new SaveGame(0) { PerkHelpViewed = true, ExperienceLevel = level };
					save.LastRedeemedPerkLevel = redeemed;
					save.UnredeemedGoldPerkPacks = gold;
					save.UnredeemedSilverPerkPacks = silver;
					for (int i = 0; i < perks.Count; i++)
					{
						// The first `locked` perks are hidden and the rest owned but inactive, so
						// `locked` is the number of perks a pack can fill.
						save.PerkState[i] = i < locked ? PerkLockState.Hidden : PerkLockState.UnlockedInactive;
					}

					TitleScreen title = Open(save, "Perks");

					// Just opening the Perks state is expected to turn the levels into packs and
					// record the current level as redeemed.
					Assert.Equal(level, save.LastRedeemedPerkLevel);
					Assert.Equal(goldAfter, save.UnredeemedGoldPerkPacks);
					Assert.Equal(silverAfter, save.UnredeemedSilverPerkPacks);
					Assert.Equal(locked > 0, Get<bool>(title, "perkBoosterMinigameActive"));
				}
			});
		}

		[Fact]
		public void TheBlackMarketSellsARewardForItsCoinsAndRefusesTheNextWithoutThem()
		{
			host.Run(() =>
			{
				// The shipped rewards are in stock from level 1 at a coin each.
				SaveGame save = new SaveGame(0) { BlackMarketCoins = 1, BlackMarketHelpViewed = true };
				TitleScreen title = Open(save, "Rewards");
				PickControl pick = Get<PickControl>(title, "rewardsPick");
				Tick(title, 1f);

				// Here Enter buys the selected reward, unlike the perks screen, which confirms
				// with Space.
				int bought = (int)pick.DisplaySelectionItemTag;
				Press(title, Keys.Enter);
				Press(title, Keys.Right);
				int refused = (int)pick.DisplaySelectionItemTag;
				Press(title, Keys.Enter);

				Assert.Equal(RewardLockState.UnlockedActive, save.RewardState[bought]);
				Assert.NotEqual(RewardLockState.UnlockedActive, save.RewardState[refused]);
				Assert.Equal(0, save.BlackMarketCoins);
				// A bought reward must be added to the first player's starting effects; a refused
				// one must not.
				Assert.Contains(GameInfo.Singleton.Rewards[bought], GameInfo.Singleton.PlayerStatuses[0].StartingEffects);
				Assert.DoesNotContain(GameInfo.Singleton.Rewards[refused], GameInfo.Singleton.PlayerStatuses[0].StartingEffects);
			});
		}

		[Fact]
		public void HardcoreIsToggledOnABountyOnceItsRewardIsOwned()
		{
			host.Run(() =>
			{
				BountyInfo bounty = BountyData.BOUNTIES[(int)BountyTypes.BountyA];
				// BountyState is indexed by position in BOUNTY_ORDER, so the bounty's slot is
				// looked up there.
				int slot = Array.IndexOf(BountyData.BOUNTY_ORDER, BountyTypes.BountyA);
				SaveGame save = new SaveGame(0) { LastBountyOrderIndex = (byte)slot };
				save.BountyState[0] = BountyLockState.Unlocked;
				save.BountyState[slot] = BountyLockState.HardcoreUnlocked;
				TitleScreen title = Open(save, "Bounty");
				PickControl pick = Get<PickControl>(title, "bountyPick");
				try
				{
					// The first toggle comes before the bounty's hardcore reward is owned and must
					// leave hardcore off.
					title.MenuActionX();
					Assert.False(GameInfo.Singleton.IsHardcore);

					save.RewardState[(int)bounty.HardcoreReward] = RewardLockState.UnlockedActive;
					title.MenuActionX();
					Assert.True(GameInfo.Singleton.IsHardcore);
					Assert.True(pick.Items[slot].ShowLargeOverlay);
					Assert.Equal(bounty.MenuDifficultyHardcore, pick.Items[slot].Difficulty.Value);
					// Turning hardcore on is expected to set the first player's max HP to 50.
					Assert.Equal(50, GameInfo.Singleton.PlayerStatuses[0].MaxHP);

					title.MenuActionX();
					Assert.False(GameInfo.Singleton.IsHardcore);
					Assert.Equal(bounty.MenuDifficulty, pick.Items[slot].Difficulty.Value);
				}
				finally
				{
					// IsHardcore is shared game state and is reset whatever the asserts do.
					GameInfo.Singleton.IsHardcore = false;
				}
			});
		}

		[Theory]
		[InlineData(0, BountyTypes.Daily)]
		[InlineData(1, BountyTypes.Weekly)]
		public void EachChallengesLeaderboardShowsTheScoresPostedBefore(int selection, BountyTypes challenge)
		{
			host.Run(() =>
			{
				LeaderboardManagerBase boards = LeaderboardManagerBase.Singleton;
				// The leaderboards open on their first tab, the best times.
				LeaderboardBase board = boards.Leaderboards[BountyData.BOUNTIES[(int)challenge].GetLeaderboard(false, LeaderboardData.LeaderboardType.BestTime)];
				string user = boards.Username;
				// A GUID in N format (32 hex digits) makes the names unique, so rows posted by
				// earlier runs cannot match.
				string player = "Player" + Guid.NewGuid().ToString("N");
				try
				{
					boards.Username = "Rival" + player;
					board.PostScore(300);
					boards.Username = player;
					// The rival posts 300 and the player 400 on the best time board; the rival's
					// row must come directly before the player's.
					board.PostScore(400);

					TitleScreen title = Open(new SaveGame(0), "Challenges");
					// Selection 0 and 1 pick the daily and weekly challenge, matching the theory
					// rows.
					Get<PickControl>(title, "challengePick").MainSelection = selection;
					title.MenuActionY();
					Tick(title, 1f);

					Assert.Equal("Leaderboards", Enum.GetName(STATES, Machine(title).CurrentState));
					// The display control is internal to the game; its rows are read by name.
					object display = Get<object>(title, "leaderboardDisplay");
					List<LeaderboardBase.HighScoreInfo> rows = (List<LeaderboardBase.HighScoreInfo>)display.GetType().GetProperty("Items").GetValue(display);
					int rival = rows.FindIndex(row => row.name == "Rival" + player && row.value == 300);
					int mine = rows.FindIndex(row => row.name == player && row.value == 400);
					Assert.True(rival >= 0 && mine == rival + 1);
				}
				finally
				{
					boards.Username = user;
				}
			});
		}

		[Fact]
		public void ABountysPostedScoreAndTimeShowAsTheBestRunWhenItsLeaderboardsOpen()
		{
			host.Run(() =>
			{
				LeaderboardManagerBase boards = LeaderboardManagerBase.Singleton;
				BountyInfo bounty = BountyData.BOUNTIES[(int)BountyTypes.BountyB];
				LeaderboardBase highScore = boards.Leaderboards[bounty.GetLeaderboard(false, LeaderboardData.LeaderboardType.HighScore)];
				string user = boards.Username;
				string player = "Player" + Guid.NewGuid().ToString("N");
				try
				{
					// A rival's higher score ranks first: the player's own row is the one shown.
					boards.Username = "Rival" + player;
					highScore.PostScore(9000);
					boards.Username = player;
					highScore.PostScore(3080);
					// The best time posted is 3725; the dialog must show it as 01:02:05, i.e. 3600
					// + 120 + 5, or one hour, two minutes and five seconds.
					boards.Leaderboards[bounty.GetLeaderboard(false, LeaderboardData.LeaderboardType.BestTime)].PostScore(3725);

					int slot = Array.IndexOf(BountyData.BOUNTY_ORDER, BountyTypes.BountyB);
					SaveGame save = new SaveGame(0) { LastBountyOrderIndex = (byte)slot };
					// Every bounty up to and including BountyB's slot is unlocked so the bounty
					// screen can show it.
					for (int i = 0; i <= slot; i++)
					{
						save.BountyState[i] = BountyLockState.Unlocked;
					}
					TitleScreen title = Open(save, "Bounty");
					// The bounty screen maps its leaderboards prompt to L.
					GameHost.Press(Keys.L);
					Tick(title, FRAME);
					GameHost.Press();
					Tick(title, 1f);

					Assert.Equal("Leaderboards", Enum.GetName(STATES, Machine(title).CurrentState));
					// The dialog keeps its text as wrapped lines of coloured segments.
					string shown = string.Empty;
					foreach (object line in (IList)typeof(Dialog).GetField("lines", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Get<DialogControl>(title, "leaderboardBestStats").Dlg))
					{
						foreach (object segment in (IList)line.GetType().GetField("Segments").GetValue(line))
						{
							shown += segment.GetType().GetField("Text").GetValue(segment);
						}
						shown += "\n";
					}
					// The high score line must show the player's 3080, not the rival's higher
					// 9000.
					Assert.StartsWith("Your Best Time 01:02:05\nYour High Score 3080\n", shown);
				}
				finally
				{
					boards.Username = user;
				}
			});
		}

		[Theory]
		// MainMenuItems: Play, Options, Intro, Credits, QuitGame.
		[InlineData(0, "SelectSlot", false, false)]
		[InlineData(1, "Options", false, false)]
		[InlineData(2, "MainMenu", true, false)]
		[InlineData(3, "Credits", false, false)]
		[InlineData(4, "MainMenu", false, true)]
		public void MainMenuItemsOpenTheirScreenTheIntroOrQuit(int item, string state, bool intro, bool quit)
		{
			host.Run(() =>
			{
				ContextManager manager = ContextManager.Singleton;
				// The framework's private exit flag is read to tell whether Quit asked the game to
				// close.
				FieldInfo exit = typeof(Microsoft.Xna.Framework.Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);
				// Waits until no context is loading, so Loading after the press can only come from
				// the Intro item.
				GameHost.TickUntil(() => !manager.Loading, 10f);
				// A null save means the host player holds no save on the main menu.
				TitleScreen title = Open(null, "MainMenu");
				// The menu opens on its first item.
				Get<SelectionMenuControl>(title, "mainMenu").Selection = 0;
				try
				{
					Tick(title, 2 * FRAME);
					for (int i = 0; i < item; i++)
					{
						Press(title, Keys.Down);
					}
					Press(title, Keys.Enter);
					Tick(title, 1f);

					Assert.Equal(state, Enum.GetName(STATES, Machine(title).CurrentState));
					// Only the Quit row (item 4) expects the exit flag set, and only the Intro row
					// (item 2) a context load.
					Assert.Equal(quit, exit.GetValue(host.Game));
					Assert.Equal(intro, manager.Loading);
					if (intro)
					{
						GameHost.TickUntil(() => manager.CurrentContext.GetType().Name == "IntroCutscene", 5f);
						Assert.Equal("IntroCutscene", manager.CurrentContext.GetType().Name);
					}
				}
				finally
				{
					// The exit flag is cleared so the shared game keeps running for later tests.
					exit.SetValue(host.Game, false);
				}
			});
		}

		[Theory]
		[InlineData(BountyLockState.Locked, "LighthouseIntro")]
		[InlineData(BountyLockState.Unlocked, "Hub")]
		public void ChosenSlotIsLoadedForTheHostAndLeadsANewPlayerToTheLighthouseElseToTheHub(BountyLockState tutorialDone, string next)
		{
			host.Run(() =>
			{
				// Entry 2 of the save system's list is the save expected for the first slot, at
				// selection 0.
				SaveGame slot = (SaveGame)SaveSystemBase.Singleton.Saves[2];
				try
				{
					TitleScreen title = Open(null, "SelectSlot");
					Tick(title, 2 * FRAME);
					Get<SelectionMenuControl>(title, "saveSelectMenu").Selection = 0;
					// The state of BountyA decides the route: Locked leads to LighthouseIntro,
					// Unlocked to the Hub.
					slot.BountyState[(int)BountyTypes.BountyA] = tutorialDone;
					title.Accept(false);

					Assert.Same(slot, PlayerManager.Singleton.HostPlayer.Save);
					Assert.True(slot.RequestLoad);
					// The transition holds halfway until the save system has loaded the slot.
					Tick(title, 1f);
					Assert.Equal("Transition", Enum.GetName(STATES, Machine(title).CurrentState));
					// This Update performs the requested load, which lets the held transition move
					// on.
					SaveSystemBase.Singleton.Update();
					Tick(title, 1f);
					Assert.Equal(next, Enum.GetName(STATES, Machine(title).CurrentState));
				}
				finally
				{
					// The shared slot save is cleared whatever happens, so later tests find it
					// unused and reset.
					slot.RequestSave = false;
					slot.Used = false;
					slot.Reset();
				}
			});
		}

		[Theory]
		[InlineData("Lore", GameCheats.LoreCheat)]
		[InlineData("Relic", GameCheats.RelicCheat)]
		public void BrowserMasksLockedEntriesUnlessCheatedAndClearsTheNewFlagWhenLeft(string state, GameCheats cheat)
		{
			host.Run(() =>
			{
				// With -1 as the last selection, the browser's first pick comes from the new
				// entry, not from a saved choice.
				SaveGame save = new SaveGame(0) { LastSelectedLore = -1, LastSelectedRelic = -1 };
				LockState[] locks = state == "Lore" ? save.LoreLockState : save.RelicLockState;
				// Entry 3 is a new unlock, entry 4 already seen, and entry 5 keeps its default
				// locked state.
				locks[3] = LockState.NewUnlock;
				locks[4] = LockState.Seen;
				TitleScreen title = Open(save, state);
				PickControl pick = Get<PickControl>(title, "lorePick");
				// Finds the item tagged with index i and skips separators.
				Func<int, PickControl.PickItem> entry = i => pick.Items.Find(item => !item.IsSeparator && i.Equals(item.Tag));

				Assert.True(entry(3).IsNew);
				Assert.False(entry(4).IsNew);
				Assert.NotEqual(LocID.bountyUnknown, entry(4).Name);
				// A locked entry shows the unknown label in place of its name.
				Assert.Equal(LocID.bountyUnknown, entry(5).Name);
				// The new entry is shown first; leaving marks it seen and asks for a save.
				Assert.Equal(3, pick.DisplaySelectionItemTag);
				title.Cancel();
				Tick(title, 1f);
				Assert.Equal(LockState.Seen, locks[3]);
				Assert.True(save.RequestSave);

				CheatManager.Singleton.Set((int)cheat, 1);
				try
				{
					// Entering the state again rebuilds the list, now with the cheat on, so the
					// locked entry shows its name.
					Machine(title).SetState((int)Enum.Parse(STATES, state));
					Assert.NotEqual(LocID.bountyUnknown, entry(5).Name);
				}
				finally
				{
					CheatManager.Singleton.Clear((int)cheat);
				}
			});
		}

		[Fact]
		public void LoreIsLeftForTheHubWithNoSaveLoaded()
		{
			host.Run(() =>
			{
				TitleScreen title = Open(null, "Lore");
				title.Cancel();
				Tick(title, 1f);
				// With no save loaded, leaving Lore leads to the Hub.
				Assert.Equal("Hub", Enum.GetName(STATES, Machine(title).CurrentState));
			});
		}

		[Fact]
		public void LighthouseIntroLoadsTheTutorialMissionInTheGameContext()
		{
			host.Run(() =>
			{
				TitleScreen title = Open(new SaveGame(0), "LighthouseIntro");
				// 5.5 seconds of the intro are expected to set up the tutorial bounty and mission.
				Tick(title, 5.5f);

				Assert.Equal(BountyTypes.Tutorial, GameInfo.Singleton.BountyType);
				Assert.Equal(MissionTypes.Tutorial, GameInfo.Singleton.CurrentMission.Info.Type);
				// Waits up to 20 seconds for the game context; the mission's room count must equal
				// the tutorial layout's length.
				GameHost.TickUntil(() => ContextManager.Singleton.CurrentContext is SPGameContext, 20f);
				SPGameContext mission = Assert.IsType<SPGameContext>(ContextManager.Singleton.CurrentContext);
				Assert.Equal(LevelLayoutData.TUTORIAL.Length, mission.RoomGrid.Count);
			});
		}
	}
}
